/*
 * A hive whose child sprites act as bees. Each fixed step lowers one shared launch delay and then
 * moves every bee through five states: waiting in the hive, flying out to a launch point, chasing
 * a bunny, flying back beyond the hive and going back in. Only a waiting bee looks for a bunny,
 * and only once the shared delay has run out. A bee that reaches its bunny turns it to face away
 * from the hive and makes it jump. Update copies each flying bee's level position to its sprite
 * with y negated.
 */
using System;
using UnityEngine;

public class Obj_beehive : ObjectB
{
	public GameObject[] bees;
	public AudioClip snd_bee;
	
	private Level lvl;
	
	/// <summary>
	/// Scales the fixed sprite offsets applied in Create.
	/// </summary>
	private float beescale=0.52f;
	private float radius;
	/// <summary>
	/// Shared by all bees. Each launch resets it to 30 to 45 sync units, so bees leave one at a
	/// time and later bees in the same step skip their search.
	/// </summary>
	private float launchdelay;
	
	private const int BEE_WAIT=0;
	private const int BEE_GOOUT=1;
	private const int BEE_FLYTO=2;
	private const int BEE_FLYBACK=3;
	private const int BEE_GOIN=4;
	
	/// <summary>
	/// Per-bee data. pos and v are in level coordinates, tp is the point the bee currently steers
	/// to, and arrived latches once the bee comes within 25 units of tp.
	/// </summary>
	private class Bee{
		public tk2dSprite spr;
		public Bunny target;
		public int state;
		public Vector3 v;
		public Vector3 pos;
		public Vector3 tp;
		public bool arrived;
	}
	private Bee[] bee;
	
	/// <summary>
	/// The radius argument is the detection range. The hive position is shifted by (-7,
	/// +48)·beescale and the offset by the opposite amount. Every bee starts at that point,
	/// invisible and waiting.
	/// </summary>
	public override void Create (float x, float y, string s, int radius, int num2, float num3)
	{
		lvl = Level.instance;
		bees = new GameObject[transform.childCount];
		for(int i=0; i<bees.Length;  i++){
			bees[i]=transform.GetChild(i).gameObject;
		}
		pos.x = x;
		pos.y = y;
		pos.z = 65;
		this.radius = radius;
		
		offset.x += 7 * beescale;
		offset.y -= 48 * beescale;
		
		pos.x -= 7 * beescale;
		pos.y += 48 * beescale;
		
		bee = new Bee[bees.Length];
		for(int i=0; i<bees.Length;  i++){
			bee[i] = new Bee();
			bee[i].spr = bees[i].GetComponent<tk2dSprite>();
			Color c = Color.white;
			c.a=0;
			bee[i].spr.color = c;
			bee[i].state = BEE_WAIT;
			bee[i].v = new Vector3();
			bee[i].tp = new Vector3();
			bee[i].pos = pos;
		}
	}
	
	void BeeUpdate(Bee be){
		Color c = be.spr.color;
		// Both limits are squared distances. With radius 100, a bunny is picked up within 100
		// units and dropped beyond 150.
		float max_radius = radius*1.5f * radius * 1.5f;
		float min_radius = radius * radius;
		Bunny bun = be.target;
		int n = lvl.bunnies.Count;
		if(bun!=null){
			// States at or past BUNNY_PARACHUTE drop the target, except sinking, which keeps it.
			if(bun.state >= Bunny.BUNNY_PARACHUTE && bun.state != Bunny.BUNNY_FALLDEAD){
				be.target = null;
			}else
			if((pos.x - bun.pos.x)*(pos.x - bun.pos.x) + (pos.y - bun.pos.y)*(pos.y - bun.pos.y) > max_radius){
				be.target = null;
			}
		}
		float dist = 0;
		// Measured against the tp set in the previous step, before the switch changes it.
		dist = (be.tp.x - be.pos.x)*(be.tp.x - be.pos.x) + (be.tp.y - be.pos.y)*(be.tp.y - be.pos.y);
		if(dist < 25*25){
			be.arrived = true;
		}
		switch(be.state){
		case BEE_WAIT:
			be.arrived = false;
			if(launchdelay <= 0){
				be.tp.x = pos.x;
				be.tp.y = pos.y;
				be.pos.x = pos.x;
				be.pos.y = pos.y;
				be.v.x = 0;
				be.v.y = 0;
				c.a = 0;
				be.spr.color = c;
				// min_radius shrinks to each closer bunny's distance, so the loop ends holding the
				// nearest bunny in range.
				for(int i=0; i<n; i++){
					bun=lvl.bunnies[i];
					if(bun.state<Bunny.BUNNY_PARACHUTE){
						dist = (pos.x - bun.pos.x)*(pos.x - bun.pos.x) + (pos.y - bun.pos.y)*(pos.y - bun.pos.y);
						if(dist < min_radius){
							be.target = bun;
							be.arrived = false;
							launchdelay = 30 + UnityEngine.Random.Range(0f,15f);
							min_radius = dist;
							be.pos = pos;
						}
					}
				}
			}
			if(be.target!=null){
				be.state = BEE_GOOUT;
				be.spr.GetComponent<AudioSource>().PlayOneShot(snd_bee,BunnyMania2.sound);
				be.arrived = false;
				be.tp.x=pos.x;
				// The launch point lies 80 to 160 units along +y from the hive.
				be.tp.y=pos.y+80 + UnityEngine.Random.Range(0f,80f);
			}
			break;
		case BEE_GOOUT:
			if(be.target==null) {
				be.state = BEE_GOIN;
				be.tp.x=pos.x;
				be.tp.y=pos.y;
			}else
			if(be.arrived){
				be.arrived = false;
				be.state = BEE_FLYTO;
				be.tp.x=be.target.pos.x;
				be.tp.y=be.target.pos.y;
			}
			break;
		case BEE_FLYTO:
			if(be.target==null) {
				be.state = BEE_FLYBACK;
				be.tp.x=pos.x;
				be.tp.y=pos.y + (60 + UnityEngine.Random.Range(0f,80f) );
			}else{
				// The point to chase is refreshed every step, so the bee follows a moving bunny.
				be.tp.x=be.target.pos.x;
				be.tp.y=be.target.pos.y;
				if(be.arrived){
					be.tp.x=pos.x;
					be.tp.y=pos.y + (40 + UnityEngine.Random.Range(0f,80f) );
					be.arrived = false;
					be.state = BEE_FLYBACK;
					// A bunny right of the hive ends up facing right and one left of it facing
					// left, so it always jumps away from the hive.
					if(be.target.pos.x>pos.x && be.target.left) be.target.left = !be.target.left;
					if(be.target.pos.x<pos.x && !be.target.left) be.target.left = !be.target.left;
					be.target.SetState(Bunny.BUNNY_JUMP);
					be.spr.GetComponent<AudioSource>().PlayOneShot(snd_bee,BunnyMania2.sound);
					
				}
			}
			break;
		case BEE_FLYBACK:
			if(be.arrived){
				be.tp.x=pos.x;
				be.tp.y=pos.y - 30;
				be.arrived = false;
				be.state = BEE_GOIN;
			}
			break;
		case BEE_GOIN:
			if(be.arrived){
				be.arrived = false;
				be.target = null;
				be.state=BEE_WAIT;
				c.a = 0;
			}
			break;
		}
		
		// Alpha rises by 0.1·sync per step, so at sync 1 a bee is fully visible after 10 steps.
		// GOIN keeps its alpha until it arrives and resets to 0.
		if(be.state == BEE_GOOUT || be.state == BEE_FLYBACK ){
			c.a += lvl.sync*0.1f;
		}
		if(c.a>1) c.a=1;
		be.spr.color = c;
		
		// The fixed acceleration has no damping, so bees swing around tp rather than settling on
		// it. Returning bees get double pull from the block below.
		if(be.tp.x > be.pos.x) be.v.x += lvl.sync*0.12f;
		if(be.tp.x < be.pos.x) be.v.x -= lvl.sync*0.12f;
		if(be.tp.y > be.pos.y) be.v.y += lvl.sync*0.12f;
		if(be.tp.y < be.pos.y) be.v.y -= lvl.sync*0.12f;
		
		if(be.state == BEE_GOIN || be.state == BEE_FLYBACK ){
			if(be.tp.x > be.pos.x) be.v.x += lvl.sync*0.12f;
			if(be.tp.x < be.pos.x) be.v.x -= lvl.sync*0.12f;
			if(be.tp.y > be.pos.y) be.v.y += lvl.sync*0.12f;
			if(be.tp.y < be.pos.y) be.v.y -= lvl.sync*0.12f;
			
		}
	
		
		// Clamped per axis, so the diagonal speed can reach about 4.2.
		if(be.v.x > 3) be.v.x=3;
		if(be.v.y > 3) be.v.y=3;
		if(be.v.x <-3) be.v.x=-3;
		if(be.v.y <-3) be.v.y=-3;
		
		be.pos.x+=be.v.x*lvl.sync;
		be.pos.y+=be.v.y*lvl.sync;
		
		// A bee at zero alpha is not rendered at all.
		be.spr.GetComponent<Renderer>().enabled = be.spr.color.a>0;
	}
	
	void FixedUpdate(){
		launchdelay-=lvl.sync;
		for(int i=0; i<bee.Length;  i++){
			BeeUpdate(bee[i]);
		}
	}
	
	// Use this for initialization
	void Awake () {
		Setup();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Render();
		Vector3 p;
		for(int i=0; i<bee.Length;  i++){
			// Only FLYTO, FLYBACK and GOIN bees are positioned here. Waiting bees are invisible,
			// and outgoing bees are placed at a different depth in the next loop.
			if(bee[i].state>BEE_GOOUT){
				p = bee[i].pos;
				p.y = -p.y;
				p.z = pos.z+1;
				bee[i].spr.transform.position = p;
			}
		}
		for(int i=0; i<bee.Length;  i++){
			if(bee[i].state==BEE_GOOUT){
				p = bee[i].pos;
				p.y = -p.y;
				p.z = pos.z-1;
				bee[i].spr.transform.position = p;
			}
		}
	}
}
