/*
 * Vertical lift driven by the switches that share its id. FixedUpdate finds those switches, takes
 * a speed from the arrows they report pressed, and moves and clamps the deck inside its track. It
 * also advances a four-frame animation and carries standing rabbits by the same distance. Update
 * starts or stops the lift sound from the flag FixedUpdate leaves, and CollTest exposes the deck
 * as solid.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obj_lift : ObjectB {
	public AudioClip	snd_lift;
	public float	strpos;
	public tk2dSprite	icon_gear;
	
	Level	lvl;
	float	h;
	float	ymin;
	float	ymax;
	float	frmpos;
	int		id;
	Vector2	v;
	List<Obj_lift_switch>	sw;
	Sprite	gear, front;
	Color	color;
	bool	sound_on;
	float	yymin;
	float	yymax;

	public override void Create(float x, float y, string info, int size, int iid, float start)
	{
		Setup();

		lvl	= Level.instance;
		sw	= new List<Obj_lift_switch>();
		id	= iid;

		lvl.collobjs.Add(this);

		// The track is size units long and centred on y - 15, and start is the fraction along it:
		// size 200 with start 0.5 puts the deck at yymin + 100, the centre.
		h	= size;
		y	-= 15;
	
		yymin	= y - h/2;
		yymax	= y + h/2;
	
		pos.x	= x;
		pos.y	= yymin + start * size;

		strpos	= pos.y;
		pos.z	= 69f;
		frmpos	= 0;

		// The id is offset by 6 and wrapped by the palette length, the same formula
		// Obj_lift_switch uses, so a lift and its switches share a gear color.
		color		= lvl.gear_color[(id+6) % lvl.gear_color.Length];
		icon_gear.color	= color;
	}

	public override int	CollTest(float x, float y)
	{
		if (
				(x >= (pos.x - 62)) &&
				(y >= (pos.y + 20)) &&
				(x <= (pos.x + 62)) &&
				(y <= (pos.y + 40))
			)
		{
			return CollisionB.COLL_OBJ;
		}
		else	return 0;
	}

	void	FixedUpdate()
	{
		float	fdy;
		int		sn	= sw.Count;

		// search for matched switch
		{
			// While no matching switch exists, the search and its log line repeat on every step.
			if (sn == 0)
			{
				int	n	= lvl.objects.Count;
				for (int i=0; i<n; ++i)
				{
					Object	o	= lvl.objects[i];
					if (o as Obj_lift_switch)
					{
						Obj_lift_switch	s	=(Obj_lift_switch)o;
						if (s.id == id)
						{
							sw.Add(s);
						}
					}
				}
				sn	= sw.Count;

				if (sn == 0)
				{
					Debug.Log("BUNNY2 no usable switch: " + pos.x + ", " + pos.y);
				}
			}
		}

		// get speed
		if (sn > 0)
		{
			bool dleft	= false;
			bool dright	= false;
			for (int i=0; i<sn; ++i)
			{
				dleft	|= sw[i].left_on;
				dright	|= sw[i].right_on;
			}

			// Left has priority: any switch with left pressed gives -0.6 per sync unit, otherwise
			// right gives +0.6, and with neither pressed the lift stops at once.
			if (dleft)
			{
				v.y	= -0.6f;
			}
			else if(dright)
			{
				v.y	= 0.6f;
			}
			else
			{
				v.y	= 0;
			}
		}

		// save position for move bunnies
		fdy	= pos.y;

		// animation
		if (frmpos < 0)	frmpos	+= 4;
		// Example: frmpos 5.2 gives frame (5+4)%4 = 1. A negative frmpos such as -0.3 first
		// becomes 3.7 and shows frame 3. The frame comes from the previous step's frmpos, since
		// the move happens below.
		int	frm	= (int)(frmpos);
		frm	= (frm + 4) % 4;
		if (frm < 0)	frm	= 0;
		setFrame(frm);

		// move to new position
		pos.y	+= v.y * lvl.sync;
		// check for border
		bool	dr	= (v.y > 0.02f || v.y < -0.02f);
		if (pos.y < yymin)
		{
			pos.y	= yymin;
			dr	= false;
		}
		else if (pos.y > yymax)
		{
			pos.y	= yymax;
			dr	= false;
		}
		else
		{
			frmpos	+= v.y / 3;
		}
		if (dr)
		{
			sound_on	= true;
		}
		else
		{
			sound_on	= false;
		}

		// move attached stuff
		int		bn		= lvl.bunnies.Count;
		float	top		= pos.y + 20;
		float	bottom	= pos.y + 40;
		float	xmin	= pos.x - 62;
		float	xmax	= pos.x + 62;

		// fdy is the distance moved this step, added to each rabbit on the deck so it rides along.
		fdy	= pos.y - fdy;
		for (int i=0; i<bn; ++i)
		{
			Bunny	b	= lvl.bunnies[i];

			if (
				(b.state <= Bunny.BUNNY_PARACHUTE) &&
				(b.onground > 5) &&
				(b.pos.y > top) &&
				(b.pos.y < bottom) &&
				(b.pos.x < xmax) &&
				(b.pos.x > xmin)
				)
			{
				// Rabbits on the deck move with the lift; others inside the outer box that walk
				// toward it from below are made to jump with an upward kick of -2.
				if (
						(
							((pos.x - 62) < b.pos.x)
						) &&
						(
							(pos.x + 62)	> b.pos.x
						) &&
						(b.pos.y > (pos.y - 10)) &&
						(b.pos.y < (pos.y + 40))
					)
				{
					b.pos.y	+= fdy;
				}
				else if (b.pos.y > pos.y)
				{
					if (
						(
							(b.left) &&
							(pos.x < (b.pos.x - 62))
						) ||
						(
							(b.left == false) &&
							(pos.x > (b.pos.x + 62))
						)
						)
					{
						if (
								(b.state != Bunny.BUNNY_JUMP) &&
								(b.state <= Bunny.BUNNY_PARACHUTE) &&
								(b.jump_needturn == false) &&
								(b.turning == false)
							)
						{
							b.SetState(Bunny.BUNNY_JUMP);
							b.v.y	= -2;
						}
					}
				}
			}
		}
	}

	void	Update()
	{
		// The AudioSource is only started or stopped when its state differs from sound_on, so a
		// playing clip is not restarted every frame.
		if ((sound_on) && (GetComponent<AudioSource>().isPlaying == false))
		{
			GetComponent<AudioSource>().Play();
		}
		if ((sound_on == false) && (GetComponent<AudioSource>().isPlaying == true))
		{
			GetComponent<AudioSource>().Stop();
		}

		Render();
	}
}
