/*
 * Moves a bomb sideways under gravity against the level's collision pixels until its running
 * animation ends. It then plays the explosion clip, releases its first child, carves a sphere and
 * explodes bricks 15 units toward its facing, and finally hides and destroys itself after
 * deadtime. SetPos must run first, since it fetches the level that FixedUpdate needs.
 */
using UnityEngine;

public class Bomb : ObjectB {
	Level lvl;
	int state;
	Vector3 v;
	float spd;
	bool left;
	bool sphere;
	float deadtime=2;
	public AudioClip snd_bomb_move;
	public AudioClip snd_bomb_explode;
	bool firstframe;
	// Use this for initialization
	void Start () {
		playSnd (snd_bomb_move);
	}
	
	public void SetPos(Vector3 p, bool ileft)
	{
		lvl=Level.instance;
		Setup ();
		pos = p;
		offset.y = -35;
		left = ileft;
		if (left)
						scale.x = -1;
		state = 0;
		spd = 2;
		sphere = false;
		firstframe=false;
	}

	// Update is called once per frame
	void FixedUpdate () {
		if (lvl == null)
						return;
		float sync = lvl.sync;
		if (state==0)
		{
			if (left)
				v.x = -spd*sync;
			else
				v.x = spd*sync;

			v.y += 0.1f*sync;

			pos += v;

			bool fall=false;
			float xoff=10;
			if (left) xoff = -10;
			if (left && lvl.TestCollPixel((int)(pos.x-8+xoff), (int)pos.y, CollisionB.DIR_SIDE | CollisionB.DIR_BRICK)>0)
			{
				spd=0;
				pos.x-=v.x;
			}
			if (!left && lvl.TestCollPixel((int)(pos.x+8+xoff), (int)pos.y, CollisionB.DIR_SIDE | CollisionB.DIR_BRICK)>0)
			{
				spd=0;
				pos.x-=v.x;
			}
			// Probes up to 15 pixels below. A hit at depth i snaps y to floor(y)-14+i, so i=3
			// gives floor(y)-11; it also cancels falling speed and applies 5% friction, and a hit
			// at i=0 additionally stops sideways motion.
			for(int i=0;i<15 && !fall;i++)
				{
				fall=(lvl.TestCollPixel((int)(pos.x+xoff), (int)(pos.y+i), CollisionB.DIR_BOTTOM | CollisionB.DIR_BRICK)>0);
				if (fall)
				{
					if (i==0)
					{
						spd=0;
						pos.x-=v.x;
					}
					pos.y=(int)pos.y-15+i+1;
					if (v.y>0)
								v.y=0;
					spd-=spd*0.05f*sync;
				}

			}
			if (isAnimEnd())
			{
				state=1;
				PlaySpriteAnim(spra.GetClipByName("bomb_explosion"),20);
				transform.GetChild(0).gameObject.SetActive(true);
				transform.GetChild(0).parent=null;
				v.x=0;
				v.y=0;
			}
		}
		else
		{
			// The sphere flag makes the sound, the carved sphere and the brick explosion happen
			// only once.
			if (getAnimPos()>1 && !sphere)
			{
				playSnd(snd_bomb_explode);
				sphere=true;
				if (left)
					lvl.col.getSphere(pos.x-15, pos.y-7);
				else
					lvl.col.getSphere(pos.x+15, pos.y-7);

				if (left)
					lvl.ExplodeBricks(pos.x-15, pos.y-7, 41);
				else
					lvl.ExplodeBricks(pos.x+15, pos.y-7, 41);

			}
			if (isAnimEnd())
			{
				GetComponent<Renderer>().enabled=false;
				if (deadtime>0)
					deadtime-=Time.deltaTime;
				else
					Object.Destroy(gameObject);
			}
		}
	}

	void Update()
	{
	Render ();
	}
}
