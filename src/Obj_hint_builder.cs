/*
 * Shows a level hint sprite during a repeating time window. Create turns the start and stop slots
 * into a countdown and a window length. FixedUpdate fades the sprite while the countdown lies
 * between zero and minus the window. Update keeps it stepping while the game is paused.
 */
using UnityEngine;

public class Obj_hint_builder : ObjectB
{
	const	float	delay	= 30;
	
	float	timer;
	float	start;
	float	stop;
	float	size;

	float	fixedtimer;
	
	Level	lvl;
	
	public override void Create(float x, float y, string flip, int sa, int so, float n)
	{
		Setup();
		
		lvl	= Level.instance;
		lvl.hints.Add(this);
		if (flip.Equals("True")) HFlip();
		pos.x	= x;
		pos.y	= y;
		pos.z	= 1;
		setAlpha(0.7f);
		start	= sa;
		stop	= so;
		timer	= start * delay + delay;
		size	= (stop - start) * delay + delay;
	}
	
	void	FixedUpdate()
	{
		timer	-= lvl.sync * 1.5f;
		if ((timer < 0)	 &&	(timer > -size))
		{
			float	a	= 0;
			// Example: start 2 and stop 9 give timer 90 and size 240, so the sprite fades in down
			// to -90, stays at full alpha to -150 and fades out by -240.
			if (timer > -90)					a = timer;
			else if (timer < (-size + 90))	a = timer + size;
			else										a = 90;
			GetComponent<Renderer>().enabled	= true;
			setAlpha(Mathf.Abs(Mathf.Sin(a * 3.14f / 180)));
		}
		else
		{
			GetComponent<Renderer>().enabled	= false;
		}
		if (timer < -lvl.hint_maxnum * delay) timer	+= lvl.hint_maxnum * delay;
	}
	
	void	Update()
	{
		if (Time.timeScale == 0)
		{
			fixedtimer	-= Time.unscaledDeltaTime;
			if (fixedtimer <= 0)
			{
				FixedUpdate();
				fixedtimer	+= 0.016666f;
			}
		}
		Render();
	}
}
