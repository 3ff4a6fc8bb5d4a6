/*
 * Switch for passenger cars, working like Obj_lift_switch. A walking rabbit beside it is put in
 * BUNNY_USE, and while it stays there the touch buttons show. TestHud sets left_on and right_on,
 * which Obj_passanger polls. Its own static idlock grants one switch per id, and the buttons are
 * spaced vertically through custom_hud_y_offset.
 */
using UnityEngine;

public class Obj_passanger_switch : ObjectB {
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
	/// Separate from Obj_lift_switch.idlock, so lift and car ids do not block each other. Ids must
	/// be 0 to 15.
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

		color			= lvl.gear_color[id];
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
		// With the buttons hidden both flags read false, and a car then coasts on its decaying
		// speed.
		if (!hud_on)	return false;

		if (Control.touch_on)
		{
			if (Control.touching == left.gameObject)	left_on = true;
			if (Control.touching == right.gameObject)	right_on = true;
		}

		if (left_on)	left.color	= Color.white;
		else			left.color	= color;

		if (right_on)	right.color	= Color.white;
		else			right.color	= color;

		return (left_on || right_on);
	}

	void	FixedUpdate()
	{
		hud_on	= false;
		if ((bunny == null) ||
			(bunny.state != Bunny.BUNNY_USE)
			)
		{

			// A walking rabbit within 5 units horizontally and 30 vertically is put in BUNNY_USE
			// to work this switch.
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
			hud_on	= true;
		}

		// The offset is read before HudRender adds 2, so the next switch that claims an id reads a
		// value 2 higher.
		alg.offsetV			= lvl.custom_hud_y_offset;
		HudRender();


		left.GetComponent<Renderer>().enabled	= hud_on;
		right.GetComponent<Renderer>().enabled	= hud_on;

		left.GetComponent<Collider>().enabled	= hud_on;
		right.GetComponent<Collider>().enabled	= hud_on;

		// TestHud runs last, so the flags match the visibility just set.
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
			lvl.custom_hud_y_offset	+= 2;
		}
	}
}
