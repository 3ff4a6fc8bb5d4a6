/*
 * Refreshes the top HUD every frame from the level: the score, the bunnies home, the bunnies in
 * play, the total bunnies, and the blinking pause and fast-forward marks. Start pins the panel 5.6
 * units left of the viewport's right edge.
 */
using UnityEngine;

public class HudTop : MonoBehaviour
{
	public Camera gui_camera;
	public HudNumber num_score;
	public HudNumber num_inhouse;
	public HudNumber num_inhat;
	public HudNumber num_ingame;
	public AspectRatioObject mark_pause;
	public AspectRatioObject mark_fastforward;

	float blinktimer;
	Level lvl;

	void Start()
	{
		lvl = Level.instance;
		Vector3 p = gui_camera.ViewportToWorldPoint(Vector3.one);
		Vector3 pp = transform.position;
		pp.x = p.x - 5.6f;
		transform.position = pp;
	}

	void Update()
	{
		num_score.SetNum(lvl.score);
		int inhouse = 0;
		int ingame = 0;
		int n = lvl.bunnies.Count;
		for (int i=0; i<n; i++)
		{
			Bunny b = lvl.bunnies[i];
			// Bunnies in the house count as home; those up to BUNNY_GOIN whose start timer has run
			// out count as in play.
			if (b.state == Bunny.BUNNY_IN_HOUSE)
			{
				inhouse++;
			}
			else if (b.state<=Bunny.BUNNY_GOIN && b.starttimer<=0)
			{
				ingame++;
			}
		}
		num_inhouse.SetNum(inhouse);
		num_ingame.SetNum(ingame);
		num_inhat.SetNum(n);
		if (Level.instance.fast_forward || Level.instance.pause)
		{
			// Unscaled time keeps the blink rate independent of Time.timeScale. The timer wraps
			// each second, so the marks are hidden for the first 0.35 s of each cycle and shown
			// for the rest; for example, 1.2 wraps to 0.2, which hides them.
			blinktimer+=Time.unscaledDeltaTime;
		}
		else
		{
			blinktimer = 0;
		}
		if (blinktimer>1)
		{
			blinktimer--;
		}
		if (Level.instance.fast_forward)
		{
			if (Level.instance.pause)
			{
				mark_fastforward.offsetH = 4;
			}
			else
			{
				mark_fastforward.offsetH = 1.5f;
			}
		}
		if (blinktimer<0.35f)
		{
			mark_fastforward.GetComponent<Renderer>().enabled = false;
			mark_pause.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			mark_fastforward.GetComponent<Renderer>().enabled = Level.instance.fast_forward;
			mark_pause.GetComponent<Renderer>().enabled = Level.instance.pause;
		}
	}
}
