/*
 * Runs a scripted tutorial as a state machine advanced in Update: the player enters map move mode,
 * zooms out, waits, picks the stop tool, stops two bunnies, picks the walk tool and resumes both,
 * after which the hidden toolbar buttons return. Rings point at the next target, the pause is
 * toggled through the toolbar so each step runs paused or unpaused, and each bunny's nocontrol
 * flag locks control per step.
 */
using UnityEngine;

public class Tutorialctrl : MonoBehaviour {
	public HudToolbar tb;
	public GameObject ring_move;
	public GameObject ring_zoomout;
	public GameObject ring_walk;
	public GameObject ring_stop;
	Level lvl;
	float timer;
	int state;
	
	void Start () {
		lvl=Level.instance;

		for(int a=0;a<tb.common.Length;a++)
		{
			tb.common[a].gameObject.SetActive(false);
		}
		ring_move.SetActive(true);
		
		timer=0;
		tb.buttons[0].gameObject.SetActive(false);
		tb.buttons[1].gameObject.SetActive(false);
	}
	
	void Update () {
		switch(state)
		{
		case 0:	// 点滅
			// Advances and samples the ring clip manually with unscaled time, independent of
			// timeScale.
			ring_move.GetComponent<Animation>()["tutor_movemap"].time+=Time.unscaledDeltaTime;
			ring_move.GetComponent<Animation>().Sample();
			if(lvl.pause==false) tb.PushPause();
			if(lvl.camcontrol.movemode==true)
			{
				for(int a=0;a<lvl.bunnies.Count;a++)
				{
					lvl.bunnies[a].nocontrol=true;
				}
			
				timer+=Time.unscaledDeltaTime;
				if(timer>1)
				{
					state++;
					timer=0;
					ring_zoomout.SetActive(true);
					ring_move.SetActive(false);
				}
			}
			break;
		case 1:	// サイズ制限内
			// Moves on once the camera's orthographic size passes 500, that is after zooming out.
			if(lvl.cam.orthographicSize>500)
			{
				state++;
				timer=0;
				ring_zoomout.SetActive(false);
			}
			break;
		case 2:	// wait
			if(lvl.pause) tb.PushPause();
			timer+=Time.unscaledDeltaTime;
			if(timer>10)
			{
				tb.buttons[1].gameObject.SetActive(true);
				state++;
			}
			break;
		case 3:	// push stop button
			if(Level.instance.pause==false) tb.PushPause();
			ring_stop.SetActive(true);
			if(tb.toolcode==Bunny.BUNNY_STOP)			// Push STOP
			{
				ring_stop.SetActive(false);
				if(lvl.pause) tb.PushPause();
				timer=0;
				state++;
			}
			break;
		case 4:
			ring_stop.SetActive(false);
			// activate pointing rings
			timer+=Time.deltaTime;
			// From 6 s the first ring shows; from 9 s the level is held paused until bunny 0 is
			// stopped, then unpaused before 13 s; bunny 1's ring appears after 10 s and from 13 s
			// it holds the pause until stopped.
			if(timer>6)
			{
				// While a bunny has not been set to stop, it stays controllable.
				bool rg1=!(lvl.bunnies[0].state==Bunny.BUNNY_STOP);
				bool rg2=!(lvl.bunnies[1].state==Bunny.BUNNY_STOP);

				lvl.bunnies[0].nocontrol=!rg1;
				lvl.bunnies[1].nocontrol=!rg2;

				lvl.bunnies[0].transform.Find("ring").gameObject.SetActive(rg1);
				if(timer>10)
				{
					lvl.bunnies[1].transform.Find("ring").gameObject.SetActive(rg2);
				}

				if(timer>9)
				{
					if(rg1 && lvl.pause==false) tb.PushPause();
					else if(lvl.pause && timer<13 && rg1==false) tb.PushPause();
				}
				if(timer>13 && rg2 && lvl.pause==false) tb.PushPause();

				if(rg1 ==false && rg2==false)
				{
					state++;
					if(lvl.pause) tb.PushPause();
					timer=0;
				}
			}
			break;
		case 5:	// resume
			timer+=Time.unscaledDeltaTime;
			if(timer>7)
			{
				tb.buttons[0].gameObject.SetActive(true);
				ring_walk.SetActive(true);

				// Choosing the walk tool lets the bunnies resume.
				if(tb.toolcode==Bunny.BUNNY_WALK)
				{
					state++;
					ring_walk.SetActive(false);
				}
			}
			break;
		case 6:	// resume OK, wait for pointing RINGS
			// Inverted from state 4: a bunny still stopped keeps its ring and stays controllable
			// so it can be resumed; once neither is stopped the toolbar returns and all bunnies
			// are unlocked.
			bool rr1=(lvl.bunnies[0].state==Bunny.BUNNY_STOP?true:false);
			bool rr2=(lvl.bunnies[1].state==Bunny.BUNNY_STOP?true:false);
			
			lvl.bunnies[0].nocontrol=!rr1;
			lvl.bunnies[1].nocontrol=!rr2;
			
			lvl.bunnies[0].transform.Find("ring").gameObject.SetActive(rr1);
			lvl.bunnies[1].transform.Find("ring").gameObject.SetActive(rr2);
			
			if(rr1 == false && rr2==false)
			{
				for(int a=0;a<tb.common.Length;a++)
				{
					tb.common[a].gameObject.SetActive(true);
				}
				state++;
				for(int a=0;a<lvl.bunnies.Count;a++)
				{
					lvl.bunnies[a].nocontrol=false;
				}
			}
			break;
		case 7:
			break;
		}
	}
}
