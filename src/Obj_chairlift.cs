/*
 * A chair that slides along a sloped track between xmin and xmax, driven by switches that share
 * its id. Each fixed step it reads those switches' buttons to set its speed, moves and clamps, and
 * shifts vertically by a third of the horizontal move. Bunnies standing in its seat area are
 * carried along with it. It also advances the gear animation frame that its wheels copy. Update
 * plays the sliding sound only while the chair is actually moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obj_chairlift : ObjectB
{
	private Vector2 v;
	private Level lvl;
	private float w;
	private float xmin;
	private float xmax;
		
	public float frmpos;
	public int id;
	bool left;

	List<Obj_chairlift_switch> sw;
	public ObjectB gears;
	public tk2dSprite icon_gear;
	Color color;
	bool sound_on;
	
	public override void Create (float x, float y, string ileft, int size, int iid, float start) {
		Setup();
		lvl = Level.instance;
		sw = new List<Obj_chairlift_switch>();
		id = iid;
		left = (ileft.Equals("left"));
		lvl.collobjs.Add(this);
		// Travel width is size minus 128. With size 512, xmin = x−192 and xmax = x+192, and start
		// is a fraction of size added to xmin.
		w = size-128;
		x += 64;
		if(left){
			y-= size/3;
		    y+=8;
		}else {
			y+=-21;
			y+=-15;
		}
		x-= size/2;
		xmin = x;
		xmax = x + w;
		pos.x = x + start * size;
		pos.y = y + 56;
		pos.z = 69;
		frmpos = 0;
		gears.pos = pos;
		gears.pos.y-=100;
		color = lvl.gear_color[id];
		icon_gear.color = color;
		if(left) HFlipTR();
	}
	/// <summary>
	/// The solid box is 124 units wide and sits 85 to 120 units along +y from the chair.
	/// </summary>
	public override int CollTest (float x, float y)
	{
		if(x>=pos.x-62 && y>=pos.y+85 && x<=pos.x+62 && y<=pos.y+120){
			return CollisionB.COLL_OBJ;
		}
		return 0;
	}

	void FixedUpdate()
	{
		float oldx;
		float newx;
		float newy;
		int n = sw.Count;
		// n is read before the search, so switches found here only take effect from the next step.
		// The search repeats every step while none match.
		if(n==0 ){
			int ss = lvl.objects.Count;
			Obj_chairlift_switch ch;

			for(int i=0; i<ss;i++){
				ch = lvl.objects[i] as Obj_chairlift_switch;
				if(ch!=null && ch.id==id){
					sw.Add(ch);
				}
			}
			if(n==0)Debug.Log("BUNNY2: no usable switch");
		}
		if(n>0){
			bool fl=false;
			bool fr=false;
			// If any switch has left pressed, left wins over right. The speed is 0.6 per sync
			// unit.
			for(int i=0; i<n; i++){
			    fl|= sw[i].left_on;
			    fr|= sw[i].right_on;
			}
			if(fl)v.x=-0.6f;
			else
			if(fr)v.x=0.6f;
			else
		    v.x=0;
		}
		oldx = pos.x;
		// frmpos is wrapped into 0..3 to give the gear frame.
		if(frmpos<0) frmpos+=4;
		int f = (int)frmpos;
		f = (f+4)%4;
		if(f<0)f = 0;
		gears.spra.SetFrame(f);
		pos.x+= v.x * lvl.sync;
		bool chairslides = v.x>0.02f || v.x<-0.02f;
		// At either end the chair stops, the sound is turned off and the gear frame stops
		// advancing.
		if(pos.x<xmin){
			pos.x=xmin;
			chairslides = false;
		}else
		if(pos.x>xmax){
			pos.x=xmax;
			chairslides = false;
		}else {
		    frmpos+=v.x/3;
        }
		sound_on = chairslides;
		int bs = lvl.bunnies.Count;
		float miny = pos.y + 32;
		float xsize = 120;
		float maxy = pos.y + xsize;
		float minx = pos.x - 62;
		float maxx = pos.x + 62;
		newx = pos.x - oldx;
		Vector3 pp = pos;
		// The chair rises or falls by one third of its horizontal move, with the sign depending on
		// its facing.
		if(left){
			pos.y-=-newx/3;
			newy = newx/3;
		}else{
			pos.y+=-newx/3;
			newy = -newx/3;
		}
		Bunny b;
		for(int i=0; i<bs; i++){
			b = lvl.bunnies[i];
			// Riders must be grounded for more than 5 and lie inside the seat box at the new
			// position.
			if(b.state>Bunny.BUNNY_PARACHUTE) continue;
			if(b.onground<=5) continue;
			if(b.pos.y<=miny) continue;
			if(b.pos.y>=maxy) continue;
			if(b.pos.x>=maxx) continue;
			if(b.pos.x<=minx) continue;
			// A bunny inside both the old and the new box moves by the same delta as the chair.
			if(pp.x - 62 < b.pos.x && pp.x + 62 > b.pos.x && b.pos.y > pp.y + 32 && b.pos.y < pp.y + xsize  ){
				b.pos.x += newx;
				b.pos.y += newy;
			}else{
			    if(b.pos.y+10>pp.y){
                    // A bunny the chair has just reached, which faces it from outside the old box,
                    // is bumped into a jump with v.y −2. This is skipped while it is turning or
                    // already jumping.
                    if(b.left && pp.x < b.pos.x - 62 || !b.left && pp.x > b.pos.x + 62 ){
                        if(b.state!=Bunny.BUNNY_JUMP && b.state<=Bunny.BUNNY_PARACHUTE && !b.jump_needturn  && !b.turning ) {
                            b.SetState(Bunny.BUNNY_JUMP);
                            b.v.y = -2;
						
                        }
                    }
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Render();
        if(sound_on && !GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Play();
        if(!sound_on && GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Stop();
	}
}
