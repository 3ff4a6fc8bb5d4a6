/*
 * A tram that slides along a horizontal track from xxmin to xxmax and is pushed by bunnies walking
 * into it. Each fixed step damps and caps the velocity, moves the tram, advances a four-frame
 * animation by the distance moved, clamps the position and then checks bunnies against a box.
 * CollTest reports a box 50 wide and 38 tall as COLL_OBJ.
 */
using UnityEngine;

public class Obj_tram : ObjectB {
    public AudioClip snd_tram;
    Vector2 v = new Vector2();
    private Level lvl;
    private float w;
    private float xxmin;
    private float xxmax;
    private float frmpos;

    public override void Create(float x, float y, string info, int size, int iid, float start) {
        Setup();
        lvl = Level.instance;

        w = size;
        y -= 15f;
        // The track is size wide and centered on x, with size / 2 using integer division, and
        // start places the tram along it; for example, x 200, size 100 and start 0.5 give xxmin
        // 150, xxmax 250 and pos.x 200.
        x -= size / 2;
        xxmin = x;
        xxmax = x + size;

        pos.x = x + start * size;
        pos.y = y;
        pos.z = 0f;
        frmpos = 0f;
    }

    public override int CollTest(float x, float y) {
        return x >= pos.x - 25f && y >= pos.y - 20f && x <= pos.x + 25f && y <= pos.y + 18f ? CollisionB.COLL_OBJ : 0;
    }

    void FixedUpdate() {
        v.y = 0f;
        // Damping removes 1% of the velocity per unit of sync, then the speed is capped at 0.3 in
        // either direction.
        v.x -= 0.01f * v.x * lvl.sync;
        if (v.x > 0.3f) v.x = 0.3f;
        if (v.x < -0.3f) v.x = -0.3f;
        // frmpos is lifted by 4 when negative and frm is taken modulo 4, so frames stay from 0 to
        // 3 in both directions.
        if (frmpos < 0f) frmpos += 4f;
        int frm = (int)frmpos;
        frm = (frm + 4) % 4;
        if (frm < 0) frm = 0;
        setFrame(frm);

        pos.x += v.x * lvl.sync;

        // At either end the position is clamped and frmpos stops advancing, so the animation holds
        // while the tram is pinned.
        if (pos.x < xxmin) {
            pos.x = xxmin;
        } else if (pos.x > xxmax) {
            pos.x = xxmax;
        } else {
            frmpos += v.x;
        }

        int count = lvl.bunnies.Count;
        // The bunny test box spans 84 units in x and runs from pos.y-25 to pos.y+10.
        float YUP = pos.y - 25f;
        float YDN = pos.y + 10f;
        float XLT = pos.x - 42f;
        float XRT = pos.x + 42f;

        for (int i = 0; i < count; ++i) {
            Bunny bun = lvl.bunnies[i];
            // Only grounded bunnies in the box that are heading toward the tram are handled. The
            // tram is pushed away from the bunny. Walking bunnies turn, and those in the other
            // states up to BUNNY_PARACHUTE go back to walking.
            if (bun.turning || bun.state > Bunny.BUNNY_PARACHUTE ||
                bun.onground <= 5f ||
                bun.pos.y <= YUP ||
                bun.pos.y >= YDN ||
                bun.pos.x >= XRT ||
                bun.pos.x <= XLT ||
                !bun.left && pos.x <= bun.pos.x ||
                bun.left && pos.x >= bun.pos.x) continue;

            // Each handled bunny adds 1 to the velocity away from itself, which the next step
            // damps and caps.
            if (pos.x > bun.pos.x) v.x += 1f;
            else v.x -= 1f;

            // Moves the bunny back by its own velocity.
            bun.pos.x -= bun.v.x;

            if (bun.state != Bunny.BUNNY_WALK && bun.state <= Bunny.BUNNY_PARACHUTE) {
                bun.SetState(Bunny.BUNNY_WALK, true);
            } else if (bun.state == Bunny.BUNNY_WALK) {
                bun.StartTurn();
            }

            // The sound plays once for each handled bunny, so several bunnies in one step play it
            // several times.
            playSnd(snd_tram);
        }
    }

    void Update() {
        Render();
    }

}
