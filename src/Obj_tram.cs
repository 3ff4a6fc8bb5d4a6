using UnityEngine;

public class Obj_tram : ObjectB {
    public AudioClip snd_tram;
    Vector2 v = new Vector2();
    private Level lvl;
    private float w;
    private float xxmin;
    private float xxmax;
    private float frmpos;

    public override void Create(float x, float y, string nnn, int size, int iid, float start) {
        this.Setup();
        this.lvl = Level.instance;

        this.w = (float)size;
        y -= 15f;
        // Integer division drops the half for an odd size. The track runs from xxmin to xxmin +
        // size, and start is the fraction along it. For example, x 500, size 200 and start 0.5
        // give xxmin 400 and pos.x 500.
        x -= (float)(size / 2);
        this.xxmin = x;
        this.xxmax = x + size;

        this.pos.x = x + start * (float)size;
        this.pos.y = y;
        this.pos.z = 0f;
        this.frmpos = 0f;
    }

    public override int CollTest(float x, float y) {
        return x >= this.pos.x - 25f && y >= this.pos.y - 20f && x <= this.pos.x + 25f && y <= this.pos.y + 18f ? CollisionB.COLL_OBJ : 0;
    }

    void FixedUpdate() {
        this.v.y = 0f;
        // Drag is proportional to speed and scaled by sync, then speed is clamped to ±0.3. A
        // bunny's push of 1 is cut to 0.3 here on the next step.
        this.v.x -= 0.01f * this.v.x * this.lvl.sync;
        if (this.v.x > 0.3f) this.v.x = 0.3f;
        if (this.v.x < -0.3f) this.v.x = -0.3f;
        if (this.frmpos < 0f) this.frmpos += 4f;
        int num = (int)this.frmpos;
        num = (num + 4) % 4;
        if (num < 0) num = 0;
        this.setFrame(num);

        this.pos.x += this.v.x * this.lvl.sync;

        if (this.pos.x < this.xxmin) {
            this.pos.x = this.xxmin;
        } else if (this.pos.x > this.xxmax) {
            this.pos.x = this.xxmax;
        } else {
            // Wheel frames advance only while the tram is between its stops.
            this.frmpos += this.v.x;
        }

        int count = this.lvl.bunnies.Count;
        float YUP = this.pos.y - 25f;
        float YDN = this.pos.y + 10f;
        float XLT = this.pos.x - 42f;
        float XRT = this.pos.x + 42f;

        for (int i = 0; i < count; ++i) {
            Bunny bun = this.lvl.bunnies[i];
            // Only grounded bunnies in the box that are heading toward the tram are handled. The
            // tram is pushed away from the bunny. Walking bunnies turn, and those in states 1 to
            // 18 reset to state 0.
            if (bun.turning || bun.state > 18 ||
                bun.onground <= 5f ||
                bun.pos.y <= YUP ||
                bun.pos.y >= YDN ||
                bun.pos.x >= XRT ||
                bun.pos.x <= XLT ||
                !bun.left && this.pos.x <= bun.pos.x ||
                bun.left && this.pos.x >= bun.pos.x) continue;

            if (this.pos.x > bun.pos.x) this.v.x += 1f;
            else this.v.x -= 1f;

            bun.pos.x -= bun.v.x;

            if (bun.state != 0 && bun.state <= 18) {
                bun.SetState(0, true);
            } else if (bun.state == 0) {
                bun.StartTurn();
            }

            this.playSnd(this.snd_tram);
        }
    }

    void Update() {
        Render();
    }

}
