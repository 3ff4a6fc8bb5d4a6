/*
 * Numbered hint arrows appear one after another in a repeating cycle. Each shows for 180 timer
 * units, fading in and out while sliding 26 units along its direction. The timer falls by 1.5·sync
 * per fixed step.
 */
using UnityEngine;

public class Obj_hint_arrow : ObjectB {
	
	const float delay = 30;
	
	float dir;
	float num;
	float timer;
	float vx;
	float vy;
	bool half;

	Level lvl;
	// Use this for initialization
	float fixedtimer=0;
	public override void Create (float x, float y, string strhalf, int d, int n, float start) {
		Setup();
		lvl = Level.instance;
		dir = d;
		num = n;
		// The cycle length, hint_maxnum·30, is kept at least 8 steps past the highest arrow
		// number.
		if(lvl.hint_maxnum <= num + 8) lvl.hint_maxnum = num + 8;
		timer = (num * delay) + delay;
		lvl.hints.Add(this);
		pos.x = x;
		pos.y = y;
		pos.z = 1;
		setAlpha(0.7f);
		half = strhalf.Equals("True");
		vx = Mathf.Sin(dir*3.14f/180);
		vy =  -Mathf.Cos(dir*3.14f/180);
		transform.localRotation = Quaternion.Euler(0,0,-dir);
		FixedUpdate();
	}
	
	void FixedUpdate () {
		timer -= lvl.sync * 1.5f;
		// For num 2 with hint_maxnum 10, the timer starts at 90 and the arrow shows from 0 to
		// −180. Below −240 it wraps back to 60, giving a period of 300.
		if(timer < 0 && timer >= -180){
			GetComponent<Renderer>().enabled = true;
		}else{
			GetComponent<Renderer>().enabled = false;
		}
		if(timer < num * delay - (lvl.hint_maxnum * delay) ){
			timer += (lvl.hint_maxnum * delay);
		}
	}
	void Update () {
		// While the game is paused, the step is driven at about 60 Hz from unscaled time so hints
		// keep animating.
		if(Time.timeScale==0){
            fixedtimer-=Time.unscaledDeltaTime;
            if(fixedtimer<=0){
                FixedUpdate();
                fixedtimer += 0.016666f;
            }
		}
		if(GetComponent<Renderer>().enabled){
			Render();
			// Over the visible span a runs from π to 0, so alpha goes 0 to 1 to 0, and mull grows
			// from 0 to 1 for the slide.
			float a = (timer + 180)*3.14f/180;
			float mull = Mathf.Sin(a/2+1.57f);
			Vector3 p = transform.position;
			setAlpha(Mathf.Sin(a));
			p.x +=  vx * mull*26;
			p.y -=  vy * mull*26;
			if(half){
				scale.x = 0.5f + spr.color.a/8;
				scale.y = 0.5f + spr.color.a/8;
			}else{
				scale.x = 0.8f + spr.color.a/4;
				scale.y = 0.8f + spr.color.a/4;
			}
			transform.position = p;
		}
	}
}
