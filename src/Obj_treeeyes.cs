/*
 * Tree eyes that wait a random delay, fade in and out along a sine curve, then wait again. Create
 * adds the object to Level.instance.removables and picks one of three sprites from num, logging an
 * error for any other value.
 */
using UnityEngine;

public class Obj_treeeyes : ObjectB {
	private float timer;
	private float timer2;

    void Awake() {
        Setup();
    }
	
    public override void Create(float x, float y, string info, int num, int num2, float num3) {
        Setup();
		
		Level.instance.removables.Add(this);
		
        pos.x = x;
        pos.y = y;
        pos.z = 69.5f;
		
		// The timer starts at a random phase from 0 to 2, so the first fade may begin partway in;
		// timer2 is a delay of 70 to 160 sync units.
		timer = Random.Range(0f, 2f);
		timer2 = Random.Range(0f, 90f) + 70;
		
		if (num == 0) {
            spr.SetSprite("tree_eyes1");
		} else if (num == 1) {
            spr.SetSprite("tree_eyes2");	
		} else if (num == 2) {
            spr.SetSprite("tree_eyes3");	
		} else Debug.LogError("INVALID TREE EYES");
    }
	
	void FixedUpdate() {
        float sync = Level.instance.sync;	
	
		if (timer2 > 0f) {
			timer2 -= sync;
			return;
		}
		
		Color col = spr.color;
		
        timer += sync / 60f;
		// Alpha is sin(timer) clamped at zero; the cycle ends past 3.18, just beyond pi, where the
		// sine turns negative and alpha is already 0.
		float a = Mathf.Sin( timer );
		if (a < 0f) a = 0f;
		col.a = a;
		
		if (timer > 3.18f) {
			timer = 0f;
			col.a = 0f;
			timer2 = Random.Range(0f, 90f) + 70;
		}
		
		spr.color = col;
	}
	
    void Update() {
        Render();
    }
}
