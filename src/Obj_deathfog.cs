/*
 * A rectangular fog zone that sets any bunny at or below BUNNY_PARACHUTE strictly inside it to
 * BUNNY_SMOKEDIE, checked every fixed step.
 */
using UnityEngine;

public class Obj_deathfog : ObjectB {

	Vector2 dim;
	Level lvl;

	// Use this for initialization
	public override void Create (float x, float y, string info, int w, int h, float num3) {
		lvl = Level.instance;
		Setup();
		dim.x = w;
		dim.y = h;
		scale.x = dim.x-15;
		scale.y = dim.y;
		// x,y is the centre. With w=200 and x=500, the box spans 400 to 600, while the sprite is
		// drawn 15 units narrower.
		pos.x = x - w/2;
		pos.y = y - h/2;
		pos.z = 30;
		Render();
	}
	
	void FixedUpdate () {
		int bs = lvl.bunnies.Count;
		for(int i=0; i<bs; i++){
			Bunny b = lvl.bunnies[i];
			// Only bunnies not past BUNNY_PARACHUTE are affected.
			if(b.state<=Bunny.BUNNY_PARACHUTE){
				if(b.pos.x > pos.x && b.pos.x < pos.x+dim.x && b.pos.y > pos.y && b.pos.y < pos.y+dim.y ){
					b.SetState(Bunny.BUNNY_SMOKEDIE);
				}
			}
		}
	}
}
