/*
 * Collectible placed in a level, either a vegetable worth points or a crate holding gear. Create
 * maps the info name to a type, sprite and score. Update bobs vegetables, tests one rabbit per
 * frame for a touch and applies the pickup once. A collected item is parked off-screen.
 */
using UnityEngine;

public class Obj_powerup : ObjectB
{
	public const int	POWERUP_CARROT			= 0;
	public const int	POWERUP_SALAD			= 1;
	public const int	POWERUP_RADISH			= 2;
	public const int	POWERUP_CORN			= 3;
	public const int	POWERUP_CAULIFLOWER		= 4;

	/// <summary>
	/// Crate types run from 10 to 19, and the first crate shares its value with
	/// POWERUP_CRATE_FIRST, so type &gt;= POWERUP_CRATE_FIRST is the crate test used in Create and
	/// Update.
	/// </summary>
	const int	POWERUP_CRATE_FIRST				= 10;
	const int	POWERUP_CRATE_BBUILDER			= 10;
	const int	POWERUP_CRATE_BOMB				= 11;
	const int	POWERUP_CRATE_BUILDER			= 12;
	const int	POWERUP_CRATE_BUNNY				= 13;
	const int	POWERUP_CRATE_DRILL				= 14;
	const int	POWERUP_CRATE_PARACHUTE			= 15;
	const int	POWERUP_CRATE_PICK				= 16;
	const int	POWERUP_CRATE_ROCKET			= 17;
	const int	POWERUP_CRATE_SPADE				= 18;
	const int	POWERUP_CRATE_STOPPER			= 19;

	bool		off;
	float		floattimer;
	float		oldy;
	int			color;
	[HideInInspector]
	public int	score;
	int			testoffset;
	[HideInInspector]
	public	int	type;	// 0(CARROT), 1(SALAD), 2(RADISH)
	Level		lvl;
	Vector3		basepos;
	public GameObject	effect_pickup;

	public AudioClip	sfx_ham;
	public AudioClip	sfx_crate;

	public override void Create(float x, float y, string info, int num, int num2, float num3)
	{
		//
		// type :
		// POWERUP_CARROT = 0,
		// POWERUP_SALAD = 1,
		// POWERUP_RADISH = 2,
		// POWERUP_CORN = 3,
		// POWERUP_CAULIFLOWER = 4
		//
		type	= -1;
		// Each name is compared separately. A name matching none leaves type at -1, which is
		// reported below.
		if (info == "POWERUP_CARROT")		type	= POWERUP_CARROT;
		if (info == "POWERUP_SALAD")		type	= POWERUP_SALAD;
		if (info == "POWERUP_RADISH")		type	= POWERUP_RADISH;
		if (info == "POWERUP_CORN")		type	= POWERUP_CORN;
		if (info == "POWERUP_CAULIFLOWER")	type	= POWERUP_CAULIFLOWER;

		if (info == "POWERUP_CRATE_FIRST")		type	= POWERUP_CRATE_FIRST;
		if (info == "POWERUP_CRATE_BBUILDER")	type	= POWERUP_CRATE_BBUILDER;
		if (info == "POWERUP_CRATE_BOMB")		type	= POWERUP_CRATE_BOMB;
		if (info == "POWERUP_CRATE_BUILDER")	type	= POWERUP_CRATE_BUILDER;
		if (info == "POWERUP_CRATE_BUNNY")		type	= POWERUP_CRATE_BUNNY;
		if (info == "POWERUP_CRATE_DRILL")		type	= POWERUP_CRATE_DRILL;
		if (info == "POWERUP_CRATE_PARACHUTE")	type	= POWERUP_CRATE_PARACHUTE;
		if (info == "POWERUP_CRATE_PICK")		type	= POWERUP_CRATE_PICK;
		if (info == "POWERUP_CRATE_ROCKET")		type	= POWERUP_CRATE_ROCKET;
		if (info == "POWERUP_CRATE_SPADE")		type	= POWERUP_CRATE_SPADE;
		if (info == "POWERUP_CRATE_STOPPER")	type	= POWERUP_CRATE_STOPPER;

		if (type == -1)
		{
			Debug.LogError("TYPE ERROR: " + info);
		}

		// For crates, score stays the level-supplied num and is the amount added to a gear stock
		// on pickup. Each vegetable case below replaces it with a fixed point value.
		score	= num;

		// 画像
		switch (type)
		{
		case POWERUP_RADISH:
			spr.SetSprite("radish_s");
			score	= 250;
			break;
		case POWERUP_CARROT:
			spr.SetSprite("carrot_s");
			score	= 500;
			break;
		case POWERUP_CORN:
			spr.SetSprite("corn_s");
			score	= 750;
			break;
		case POWERUP_CAULIFLOWER:
			spr.SetSprite("cauliflower_s");
			score	= 1000;
			break;
		case POWERUP_SALAD:
			spr.SetSprite("salad_s");
			score	= 1500;
			break;
		case POWERUP_CRATE_BBUILDER:
			spr.SetSprite("box_bbuilder_s");
			break;
		case POWERUP_CRATE_BUILDER:
			spr.SetSprite("box_builder_s");
			break;
		case POWERUP_CRATE_BUNNY:
			spr.SetSprite("box_bunny_s");
			break;
		case POWERUP_CRATE_BOMB:
			spr.SetSprite("box_bomb_s");
			break;
		case POWERUP_CRATE_DRILL:
			spr.SetSprite("box_drill_s");
			break;
		case POWERUP_CRATE_PARACHUTE:
			spr.SetSprite("box_parachute_s");
			break;
		case POWERUP_CRATE_PICK:
			spr.SetSprite("box_pick_s");
			break;
		case POWERUP_CRATE_ROCKET:
			spr.SetSprite("box_rocket_s");
			break;
		case POWERUP_CRATE_SPADE:
			spr.SetSprite("box_spade_s");
			break;
		case POWERUP_CRATE_STOPPER:
			spr.SetSprite("box_stopper_s");
			break;
		}

		// A random phase from 0 to 10 keeps nearby vegetables from bobbing in step.
		floattimer	= Random.Range(0.0f, 10.0f);
		pos.x	= x;
		pos.y	= y;
		// Crates show their count through HudNumber, and vegetables pass -1.
		if (type >= POWERUP_CRATE_FIRST)	GetComponent<HudNumber>().SetNum(score);
		else	GetComponent<HudNumber>().SetNum(-1);
		basepos	= pos;
		testoffset	= 0;
		off		= false;
		color	= type;
		lvl		= Level.instance;

		Debug.Log("*********** Pickup, TYPE:" + type + " - " + info);
	}

	void	Awake()
	{
		// Setup runs here rather than in Create, so spr is ready before Create picks the sprite.
		Setup();
	}

	void	Update()
	{
		Render();
		pos.z	= 61f;
		if (off == true)
		{
			// A collected item is moved far off-screen rather than removed. Only Create clears
			// off.
			pos.y	= -1000000;
		}
		else
		{
			// Vegetables bob by up to 8 units with a period of about 4.2 s (2π / 1.5). Crates keep
			// f at 0 and stay on basepos.
			floattimer	+= Time.deltaTime * 1.5f;
			float	f	= 0;
			if (type < POWERUP_CRATE_FIRST)
			{
				f	= Mathf.Sin(floattimer);
			}
			pos.x	= basepos.x;
			pos.y	= basepos.y + f * 8;

			int	n	= lvl.bunnies.Count;
			if (n > 0)
			{
				// Only one rabbit is tested per frame, cycling through the list with testoffset,
				// so with n rabbits each is checked once every n frames.
				Bunny	b	= lvl.bunnies[testoffset];
				// Comparing squared distance with 57 * 57 avoids a square root: a rabbit 40 units
				// off on both axes gives 3200 < 3249 and collects the item.
				if ((b.state <= Bunny.BUNNY_FALL) &&
					(((b.pos.x - pos.x) * (b.pos.x - pos.x)) +
					 ((b.pos.y - pos.y) * (b.pos.y - pos.y))) < (57 * 57))
				{
					off	= true;

					// Vegetables raise a pick counter and award score in a color for their kind.
					// Crates add their count to the matching gear stock.
					if (type < POWERUP_CRATE_FIRST)
					{
						playSnd(sfx_ham);
						switch (type)
						{
						case POWERUP_RADISH:
							lvl.picked_radish++;
							lvl.AddScore(pos, score, ScoreMark.SCR_COLOR_BLUE);
							break;
						case POWERUP_CARROT:
							lvl.picked_carrot++;
							lvl.AddScore(pos, score, ScoreMark.SCR_COLOR_RED);
							break;
						case POWERUP_CORN:
							lvl.picked_corn++;
							lvl.AddScore(pos, score, ScoreMark.SCR_COLOR_YELLOW);
							break;
						case POWERUP_CAULIFLOWER:
							lvl.picked_cauliflower++;
							lvl.AddScore(pos, score, ScoreMark.SCR_COLOR_PURPLE);
							break;
						case POWERUP_SALAD:
							lvl.picked_salad++;
							lvl.AddScore(pos, score, ScoreMark.SCR_COLOR_GREEN);
							break;
						}
					}
					else
					{
						playSnd(sfx_crate);
						switch (type)
						{
						case POWERUP_CRATE_BBUILDER:
							lvl.gear_bbuilder	+= score;
							break;
						case POWERUP_CRATE_BUILDER:
							lvl.gear_builder	+= score;
							break;
						case POWERUP_CRATE_BUNNY:
							break;
						case POWERUP_CRATE_BOMB:
							lvl.gear_bomb	+= score;
							break;
						case POWERUP_CRATE_DRILL:
							lvl.gear_drill	+= score;
							break;
						case POWERUP_CRATE_PARACHUTE:
							lvl.gear_parachute	+= score;
							break;
						case POWERUP_CRATE_PICK:
							lvl.gear_pick	+= score;
							break;
						case POWERUP_CRATE_ROCKET:
							lvl.gear_rocket	+= score;
							break;
						case POWERUP_CRATE_SPADE:
							lvl.gear_spade	+= score;
							break;
						}
					}
				}
				++testoffset;
				if (testoffset >= n)	testoffset	= 0;
			}
		}
	}
}
