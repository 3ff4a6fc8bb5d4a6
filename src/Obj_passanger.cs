/*
 * Passenger car that runs along a horizontal track, driven by the switches that share its id.
 * FixedUpdate finds those switches, sets full speed from a pressed arrow and lets the speed decay
 * each step. It moves and clamps the car, animates it, carries rabbits riding on it and makes
 * approaching rabbits jump. Update plays the motor sound for a car marked front.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obj_passanger : ObjectB
{
	public AudioClip	snd_lift;
	public tk2dSprite	icon_gear;
	public bool			front;

	Level	lvl;
	Vector2	v;
	float	w;
	float	xxmin;
	float	xxmax;
	float	frmpos;
	int		id;
	List<Obj_passanger_switch>	sw;
	Sprite	gear;
	Color	color;
	bool	sound_on;

	public override void Create(float x, float y, string strfront, int size, int iid, float start)
	{
		Setup();

		lvl		= Level.instance;
		sw		= new List<Obj_passanger_switch>();
		id		= iid;

		lvl.collobjs.Add(this);

		w		= size;
		y		-= 15;

		// size / 2 is integer division, so a size of 101 shifts x by 50. The track then spans size
		// units from xxmin, and start is the fraction along it.
		x		-= (size / 2);
		xxmin	= x;
		xxmax	= x + size;
	
		pos.x	= x + start * size;
		pos.y	= y;
		pos.z	= 69f;
		frmpos	= 0;

		// Only a car with front set takes a gear color. It indexes gear_color by the raw id, as
		// Obj_passanger_switch does.
		if (front)
		{
		color				= Level.instance.gear_color[id];
		icon_gear.color	= color;
		}
	}

	public override int	CollTest(float x, float y)
	{
		if (
				(x >= (pos.x - 26)) &&
				(y >= (pos.y)) &&
				(x <= (pos.x + 26)) &&
				(y <= (pos.y + 20))
			)
		{
			return CollisionB.COLL_OBJ;
		}
		else	return 0;
	}

	void	FixedUpdate()
	{
		float	fdx;
		int		sn	= sw.Count;

		// search for matched switch
		{
			if (sn == 0)
			{
				int	n	= lvl.objects.Count;
				for (int i=0; i<n; ++i)
				{
					Object	o	= lvl.objects[i];
					if (o as Obj_passanger_switch)
					{
						Obj_passanger_switch	s	=(Obj_passanger_switch)o;
						if (s.id == id)
						{
							sw.Add(s);
						}
					}
				}
				sn	= sw.Count;

				if (sn == 0)
				{
					Debug.Log("BUNNY2: no usable switch");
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

			// A pressed arrow resets full speed on each step. With no press, v.x keeps its value
			// and only the decay below slows it. If both arrows are pressed, right wins because it
			// is applied last.
			if (dleft)
			{
				v.x	= -0.6f;
			}

			if (dright)
			{
				v.x	= 0.6f;
			}
		}

		// save position for move bunnies
		fdx	= pos.x;

		// speed deceleration
		v.y		= 0;
		// Each step removes 2% of the speed per sync unit: 0.6 becomes 0.588 at sync 1, and it
		// falls below the 0.2 sound threshold after about 54 steps.
		v.x	-= 0.02f * v.x * lvl.sync;

		// animation
		if (frmpos < 0)	frmpos	+= 4;
		int	frm	= (int)(frmpos);
		frm	= (frm + 4) % 4;
		if (frm < 0)	frm	= 0;
		setFrame(frm);

		// move to new position
		pos.x	+= v.x * lvl.sync;
		// check for border
		bool	dr	= false;
		if (v.x > 0.2f || v.x < -0.2f)
		{
			dr	= true;
		}
		if (pos.x < xxmin)
		{
			pos.x	= xxmin;
			dr	= false;
		}
		else if (pos.x > xxmax)
		{
			pos.x	= xxmax;
			dr	= false;
		}
		else
		{
			frmpos	+= v.x / 2;
		}
		sound_on	= dr;

		// move attached stuff
		int			bn	= lvl.bunnies.Count;
			float		top	= pos.y - 40;
			float		bottom	= pos.y + 10;
			float		xmin	= pos.x - 50;
			float		xmax	= pos.x + 50;

		fdx	= pos.x - fdx;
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
				// Rabbits within 20 units of the car in x, and between pos.y - 30 and pos.y, ride
				// along by this step's fdx.
				if (
						(
							((pos.x - 20) < b.pos.x)
						) &&
						(
							(pos.x + 20) > b.pos.x
						) &&
						(b.pos.y > (pos.y - 30)) &&
						(b.pos.y < (pos.y))
					)
				{
					b.pos.x	+= fdx;
				}
				else if ((b.pos.y + 10) > pos.y)
				{
					// A rabbit near the car but not on it is made to jump with v.y -2, unless it
					// is already jumping, turning or due to turn. This applies when it faces the
					// car from more than 20 units away.
					if (
						(
							(b.left) &&
							(pos.x < (b.pos.x - 20))
						) ||
						(
							(b.left == false) &&
							(pos.x > (b.pos.x + 20))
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
		// Cars without front never touch their AudioSource.
		if (front)
		{
			if ((sound_on) && (GetComponent<AudioSource>().isPlaying == false))
			{
				GetComponent<AudioSource>().Play();
			}
			if ((sound_on == false) && (GetComponent<AudioSource>().isPlaying == true))
			{
				GetComponent<AudioSource>().Stop();
			}
		}
		Render();
	}
}
