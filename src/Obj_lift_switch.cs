/*
 * Switch a rabbit stops at to run lifts. FixedUpdate captures a walking rabbit beside it and puts
 * it in BUNNY_USE. While that rabbit stays in use, the left and right touch buttons are shown.
 * TestHud turns touches into left_on and right_on, which Obj_lift polls. The static idlock lets
 * one switch per id show its buttons, and custom_hud_x_offset spaces the buttons shown.
 */
using UnityEngine;

public class Obj_lift_switch : ObjectB {
	[HideInInspector]
	public	int		id;
	[HideInInspector]
	public	bool	left_on;
	[HideInInspector]
	public	bool	right_on;
	
	float	timer;
	Bunny	bunny;
	Color	color;
	/// <summary>
	/// Shared by every Obj_lift_switch, with one flag per id, so ids index 0 to 15.
	/// </summary>
	public static bool[]	idlock;
	public tk2dSprite		left;
	public tk2dSprite		right;
	public tk2dSprite		gear;
	bool	hud_on;
	Level	lvl;
	Vector3	strpos;
	AspectRatioObject	alg;

	public override void Create(float x, float y, string str, int iid, int num2, float num3)
	{
		Setup();
		lvl	= Level.instance;
		if (idlock == null)
		{
			idlock	= new bool[16];
		}

		id	= iid;

			timer		= 0;
			hud_on		= false;

			pos.x		= x;
			pos.y		= y;
			pos.z		= 79.91f;

			color			= lvl.gear_color[(id+6) % lvl.gear_color.Length];
			gear.color		= color;
			left.color		= color;
			right.color		= color;
			left.GetComponent<Collider>().enabled	= hud_on;
			right.GetComponent<Collider>().enabled	= hud_on;
			left.GetComponent<Renderer>().enabled	= hud_on;
			right.GetComponent<Renderer>().enabled	= hud_on;
			alg						= right.GetComponent<AspectRatioObject>();
	}

	bool	TestHud()
	{
		left_on		= false;
		right_on	= false;
		// With the buttons hidden both flags stay false, and a lift reading them stops.
		if (!hud_on)	return false;

		if (Control.touch_on)
		{
			if (Control.touching == left.gameObject)	left_on = true;
			if (Control.touching == right.gameObject)	right_on = true;
		}

		if (left_on)	left.color	= Color.white;
		else			left.color	= color;

		if (right_on)	right.color	= Color.white;
		else				right.color	= color;

		return (left_on || right_on);
	}

	void	FixedUpdate()
	{
		hud_on	= false;
		// Looks for a new rabbit only when none is held in BUNNY_USE; a walking rabbit within 5
		// units horizontally and 30 vertically gets captured.
		if ((bunny == null) ||
			(bunny.state != Bunny.BUNNY_USE)
			)
		{

			int n = lvl.bunnies.Count;
			bool	fn	= false;

			for (int i=0; i<n; ++i)
			{
				Bunny b = lvl.bunnies[i];
				if (b.pos.x < (pos.x + 5)	&&
					b.pos.x > (pos.x - 5)	&&
					b.pos.y < (pos.y + 30)	&&
					b.pos.y > (pos.y - 30)	&&
					b.state == Bunny.BUNNY_WALK
					)
				{
					fn	= true;
					// Only a newly found rabbit is switched to BUNNY_USE; the loop ends after the
					// first capture.
					if (b != bunny)
					{
						bunny	= b;
						fn		= true;;
						b.SetState(Bunny.BUNNY_USE);
						i	= n;
					}
				}
			}

			if (!fn)
			{
				bunny	= null;
			}
		}
		else if (bunny.state == Bunny.BUNNY_USE)
		{
			// A rabbit captured on this step leaves hud_on false, so the buttons appear from the
			// next step while it stays in BUNNY_USE.
			hud_on	= true;
		}

		// The offset is read before HudRender adds 2 for this switch, so the next switch to claim
		// an id reads a value 2 higher.
		alg.offsetH			= lvl.custom_hud_x_offset;
		HudRender();

		left.GetComponent<Renderer>().enabled	= hud_on;
		right.GetComponent<Renderer>().enabled	= hud_on;

		left.GetComponent<Collider>().enabled	= hud_on;
		right.GetComponent<Collider>().enabled	= hud_on;

		// TestHud runs last, so left_on and right_on match the button visibility just set.
		TestHud();
	}
	
	void	HudRender()
	{
		if (hud_on == false)	return;

		if (idlock[id])
		{
			hud_on	= false;
			return;
		}
		idlock[id]	= true;
		{
			lvl.custom_hud_x_offset	+= 2;
		}
	}
}
