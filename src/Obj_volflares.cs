/*
 * A flare whose brightness depends on how far it sits above a third of the level height, reduced
 * by its horizontal distance from a third of the screen width; otherwise it is black.
 */
using UnityEngine;

public class Obj_volflares : ObjectB {
    private Level lvl;
    private Color color;
    private float rot;

    public override void Create(float x, float y, string info, int y2, int num2, float num3)
    {
        // Scale is (y2 - y) / 120 and the position is offset by that scale; for example, y 0 and
        // y2 240 give scale 2, x - 76 and y + 98.
        float xx = (y2 - y) / 120f;
        lvl = Level.instance;
        color = Color.white;
        pos.x = x - 38f * xx;
        pos.y = y + 49f * xx;
        pos.z = 80f;
        scale.x = xx;
        scale.y = xx;
        rot = 308f;
        color.b = 0.9f;
        transform.localRotation = Quaternion.Euler(0f, 0f, -rot);
    }


    void FixedUpdate() {
        // Screen.width / 3 and Screen.height / 2 are integer divisions; for example, a width of
        // 1000 gives 333.
        float dx = Mathf.Abs(pos.x + lvl.bg.center.x - lvl.bg.transform.position.x - (Screen.width / 3));
        float dy = lvl.bg.transform.position.y + pos.y - (lvl.level_h / 3f);
        if (dy < 0f) {
            dy = -dy;
            // For example, dy -540 with screen height 1080 and dx 0 gives brightness 1; brightness
            // is capped at 1 from above only.
            float brightness = dy / (Screen.height / 2) - dx / (Screen.width * 2);
            if (brightness > 1f)
                brightness = 1f;
            color.r = brightness;
            color.g = brightness;
            color.b = brightness;
        } else {
            // Otherwise the flare is black, while alpha stays at 1 from Color.white.
            color.r = 0f;
            color.g = 0f;
            color.b = 0f;
        }

        spr.color = color;
    }
}
