/*
 * Intro splash, skipped when a world is already selected. It checks the license at start and,
 * after timer seconds, switches to MainMenu once.
 */
using UnityEngine;

public class Menu_Intro : MenuMenu {

	public float timer=4;

	void Start () {
		Time.timeScale=1;

		if(BunnyMania2.world_idx>0)
			Start_Here=false;

		StartC();
		BunnyMania2.instance.CheckAppLicense();
	}
	
	void Update () {
		UpdateC();
		timer-=Time.deltaTime;
		if(timer<0)
		{
		BunnyMania2.TestLic();
		SwitchMenu("MainMenu");
			timer=100000000;
		}
	}
}
