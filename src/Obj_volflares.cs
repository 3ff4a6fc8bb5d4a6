using UnityEngine;

public class Obj_volflares : ObjectB {
    private Level lvl;
    private Color color;
    private float rot;

    public override void Create(float x, float y, string info, int y2, int num2, float num3)
    {
        // The int parameter sets the scale. A y2 - y of 240 gives scale 2 and offsets the flare by
        // -76 in x and +98 in y.
        float xx = (y2 - y) / 120f;
        this.lvl = Level.instance;
        this.color = Color.white;
        this.pos.x = x - 38f * xx;
        this.pos.y = y + 49f * xx;
        this.pos.z = 80f;
        this.scale.x = xx;
        this.scale.y = xx;
        this.rot = 308f;
        this.color.b = 0.9f;
        this.transform.localRotation = Quaternion.Euler(0f, 0f, -this.rot);
    }


    void FixedUpdate() {
        float sync = this.lvl.sync;
        float dx = Mathf.Abs(this.pos.x + this.lvl.bg.center.x - this.lvl.bg.transform.position.x - (Screen.width / 3));
        float dy = this.lvl.bg.transform.position.y + this.pos.y - (this.lvl.level_h / 3f);
        // The flare is lit only when dy is negative. Brightness grows with that distance, falls
        // with the horizontal distance dx, and is capped at 1.
        if (dy < 0f) {
            dy = -dy;
            float brightness = dy / (Screen.height / 2) - dx / (Screen.width * 2);
            if (brightness > 1f)
                brightness = 1f;
            this.color.r = brightness;
            this.color.g = brightness;
            this.color.b = brightness;
        } else {
            this.color.r = 0f;
            this.color.g = 0f;
            this.color.b = 0f;
        }

        this.spr.color = color;
    }
}
