/*
 * Ice floor that gives way. While the countdown d is positive, CollTest reports a solid strip
 * around the ice. A rabbit inside the box above it starts the countdown, which then runs down by
 * lvl.sync each step. At zero the crack animation and sound play once, then the sprite fades and
 * is shrunk to nothing.
 */
using UnityEngine;

public class Obj_icebridge : ObjectB {
	public AudioClip	snd_ice_crack;

	Level	lvl;
	float	w		= 38.5f;
	float	h		= 64;
	float	d;
	float	alpha;

	public override void Create(float x, float y, string info, int num, int num2, float num3)
	{
		lvl	= Level.instance;
		Setup();

		pos.x		= x;
		pos.y		= y;
		pos.z		= 69.5f;
		lvl.collobjs.Add(this);
		offset.y	= 44;
		d			= 140;
		alpha		= 1;
	}

	public override int	CollTest(float x, float y)
	{
		if (
				(d > 0) &&
				(x >= (pos.x - w)) &&
				(y >= (pos.y - 6)) &&
				(x <= (pos.x + w)) &&
				(y <= (pos.y + 14))
			)
		{
			return CollisionB.COLL_OBJ;
		}
		else	return 0;
	}

	void	FixedUpdate()
	{
		float	boff	= 0;
		int		bn		= lvl.bunnies.Count;

		if (d > 0)
		{
			for (int i=0; i<bn; ++i)
			{
				Bunny	b	= lvl.bunnies[i];
				if (
					(b.state <= Bunny.BUNNY_PARACHUTE) &&
					(b.pos.x > (pos.x - w)) &&
					(b.pos.x < (pos.x + w)) &&
					(b.pos.y > (pos.y - h)) &&
					(b.pos.y < (pos.y))
					)
				{
					++boff;
				}
			}

			// Dropping d from 140 to 139 starts the countdown, and it keeps falling after the
			// rabbit leaves, because the test below only checks d < 140.
			if ((boff > 0) && (d > 139))
			{
				d = 139;
			}

			if (d < 140)
			{
				d	-= lvl.sync;
			}

			if (d <= 0)
			{
				PlaySpriteAnim(spra.GetClipByName("iceFloorTrap"), 10);
				playSnd(snd_ice_crack);
			}
		}
		else
		{
			// At 2.25 alpha per second the fade takes about 0.44 s.
			alpha	-= Time.deltaTime * 2.25f;
			if (alpha < 0)
			{
				alpha	= 0;
			}
			setAlpha(alpha);
			if (isAnimEnd())
			{
				setAlpha(0);
				transform.localScale	= Vector3.zero;
			}
		}
	}
}
