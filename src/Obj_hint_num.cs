/*
 * Shows a yellow number hint with the same countdown as Obj_hint_builder. Create sets the number
 * and the timing window, and FixedUpdate writes the faded alpha into the color it passes to
 * HudNumber. Update advances the countdown while the game is paused.
 */
using UnityEngine;

public class Obj_hint_num : ObjectB
{
	const	float	delay	= 30;
	
	int	num;
	float	timer;
	float	start;
	float	stop;
	float	size;
	Color	c;
	
	Level	lvl;
	HudNumber	hn;
	
	float	fixedtimer;
	
	public override void Create( float x, float y, string strhalf, int n, int sa, float so)
	{
		Setup();
		
		lvl		= Level.instance;
		num		= n;
		pos.x	= x;
		pos.y	= y;
		pos.z	= 1;
		c		= Color.yellow;
		c.a		= 0.7f;
		lvl.hints.Add(this);
		hn		= GetComponent<HudNumber>();
		hn.Show(true);
		hn.SetNum(n, c);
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
			if (timer > -90)					a = timer;
			else if (timer < (-size + 90))	a = timer + size;
			else										a = 90;
			c.a	= Mathf.Abs(Mathf.Sin(a * 3.14f / 180));
			hn.Show(true);
			hn.SetNum(c);
		}
		else
		{
			hn.Show(false);
		}
		if (timer < -lvl.hint_maxnum * delay) timer	+= lvl.hint_maxnum * delay;
	}

	void	Update()
	{
		if (Time.timeScale == 0)
		{
			// Unity does not call FixedUpdate while Time.timeScale is zero, so it is called here
			// once per 0.016666 s of unscaled time, about 60 steps a second.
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
