/*
 * A swamp trap box that, on every fixed step, switches bunnies inside it to the fall-dead state.
 */
using UnityEngine;

public class Obj_swamptrap : ObjectB {
    private Level lvl;

    private float w, h;
	
    /// <summary>
    /// lvl is only set here, so FixedUpdate depends on Create having run first.
    /// </summary>
    public override void Create(float x, float y, string info, int num, int num2, float num3) {
        Setup();
        lvl = Level.instance;

        // These are half-extents: the box spans x from pos.x-92 to pos.x+92 and y from pos.y-43 to
        // pos.y+28.
        w = 92;
        h = 28;
		
		pos.x = x;
		pos.y = y;
		pos.z = 69;
    }
    
    void FixedUpdate() {
        var list = lvl.bunnies;
        var count = list.Count;
        for (var i = 0; i < count; ++i) {
            var bun = list[i];
            // Bunnies past BUNNY_FALL are skipped, and any other bunny inside the box switches to
            // BUNNY_FALLDEAD.
            if (bun.state > Bunny.BUNNY_FALL) continue;
            if (bun.pos.x > pos.x - w
            	&& bun.pos.x < pos.x + w
            	&& bun.pos.y > pos.y - h - 15
            	&& bun.pos.y < pos.y + h) {
                bun.SetState(Bunny.BUNNY_FALLDEAD, true);
            }
        }
    }
}
