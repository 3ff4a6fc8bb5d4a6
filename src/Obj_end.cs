/*
 * The level exit door. It snaps to the 64-unit grid, plays its opening animation and sound once,
 * and then fades in a flickering lamp.
 */
using UnityEngine;

public class Obj_end : ObjectB
{
	private tk2dSpriteAnimationClip clip_door;
	private float opentimer;
	public tk2dSprite lamp;
	public AudioClip snd_door;
	
	public override void Create (float x, float y, string info, int num, int num2, float num3) {
		Setup();
		clip_door=spra.GetClipByName("door");
		opentimer = 0;
		// With x=100, xx=1 and pos.x becomes 128.
		int xx = (int)(x/64);
		int yy = (int)(y/64);
		pos.x=xx*64+64;
		pos.y=yy*64+16;
		lamp.color = Color.clear;
		pos.z=60.05f;
		Level.instance.end = this;
	}
	public void StartOpen () {
		// opentimer is 0 only before the first call, so repeat calls do nothing.
		if(opentimer==0){
		    spra.Play(clip_door,0,15);
		    opentimer = 1;
			playSnd(snd_door);
		}
	}
	
	void Start () {
			
	}
	
	void Update () {
		if(opentimer>0.1f) opentimer+=Time.deltaTime;
		if(opentimer>1){
			// Green and blue follow red with a slight sine wobble of at most ±0.0625, while red
			// and alpha ramp to 1 in half a second.
			float mull =  Mathf.Sin(opentimer/8) * 0.25f/4;
			Color c = lamp.color;
			c.g = (0.875f+mull/2)*c.r;
			c.b = (0.75f+mull)*c.r;
			c.a+=Time.deltaTime*2;
			c.r+=Time.deltaTime*2;
			if(c.a>1) c.a=1;
			if(c.r>1) c.r=1;
		    // Integer Range adds 0 or 1, making the sine phase jump and the lamp flicker.
		    opentimer+=Random.Range(0,2);
			lamp.color = c;
		}
		
		Render();
		
	}
}
