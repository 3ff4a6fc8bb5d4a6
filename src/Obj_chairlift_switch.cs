/*
 * A lever for the chairlift with the same id. When a walking bunny stands within 5 horizontal and
 * 30 vertical units, it is switched to BUNNY_USE and becomes the operator. While it stays in that
 * state, the two arrow buttons are shown and enabled. Touching a button sets left_on or right_on,
 * which the chairlift polls. The static idlock holds one flag per id for up to 16 ids.
 */
using UnityEngine;

public class Obj_chairlift_switch : ObjectB
{
	[HideInInspector]
	public int id;
	[HideInInspector]
	public bool left_on;
	[HideInInspector]
	public bool right_on;
	
	float timer;
	public tk2dSprite left;
	public tk2dSprite right;
	public tk2dSprite gear;
	
	bool hud_on;
	Bunny bunny;
	Color color;
	
	public static bool[] idlock;
	
	
	Level lvl;
	Vector3 strpos;
	AspectRatioObject alg;
	
	public override void Create (float x, float y, string str, int iid, int num2, float num3) {
		Setup();
		lvl = Level.instance;
		
		if(idlock==null) idlock = new bool[16];
		id = iid;
		timer = 0;
		hud_on = false;
		pos.x = x;
		pos.y = y;
		pos.z = 79.91f;
		color = lvl.gear_color[id];
		gear.color = color;
		left.color = color;
		right.color = color;
		left.GetComponent<Collider>().enabled = hud_on;
		right.GetComponent<Collider>().enabled = hud_on;
		left.GetComponent<Renderer>().enabled = hud_on;
		right.GetComponent<Renderer>().enabled = hud_on;
		alg = right.GetComponent<AspectRatioObject>();
	}
	
	/// <summary>
	/// The flags are cleared every call, so the chair stops as soon as the touch ends or the
	/// buttons are hidden.
	/// </summary>
	bool TestHud(){
		left_on = false;
		right_on = false;
		if(!hud_on) return false;
		if(Control.touch_on){
			if(Control.touching==left.gameObject) left_on=true;
			if(Control.touching==right.gameObject) right_on=true;
		}
		if(left_on) left.color = Color.white; else left.color = color;
		if(right_on) right.color = Color.white; else right.color = color;
		return left_on || right_on;
	}

	void FixedUpdate () {
		hud_on = false;
		// Searches only when there is no operator or the operator has left BUNNY_USE. Setting i to
		// bs ends the loop after the first new operator.
		if(bunny==null || bunny.state!=Bunny.BUNNY_USE){
		    int bs = lvl.bunnies.Count;
            bool f = false;
		    for(int i=0; i<bs; i++){
			    Bunny b = lvl.bunnies[i];
			    if(b.pos.x < pos.x + 5 && b.pos.x > pos.x - 5 && b.pos.y < pos.y + 30 && b.pos.y > pos.y-30 )
			    if(b.state == Bunny.BUNNY_WALK){
				    f=true;
			        if(b!=bunny){
			            bunny = b;
			            f = true;
					    b.SetState(Bunny.BUNNY_USE);
				        i = bs;
				    }
			    }
            }
            if(!f){
			    bunny = null;
		    }
		}else
		if(bunny!=null && bunny.state == Bunny.BUNNY_USE){
			hud_on = true;
		}
		
		// The offset is read before HudRender adds 2 to it.
		alg.offsetV = lvl.custom_hud_y_offset;
		HudRender();
		left.GetComponent<Renderer>().enabled = hud_on;
		right.GetComponent<Renderer>().enabled = hud_on;
		left.GetComponent<Collider>().enabled = hud_on;
		right.GetComponent<Collider>().enabled = hud_on;
		TestHud();
	}
	void HudRender ()
	{
		if(!hud_on) return;
		// Once an id is locked, any later HudRender for that id hides the buttons.
		if(idlock[id]){
			hud_on = false;
			return;
		}
		idlock[id] = true;
		lvl.custom_hud_y_offset += 2;
	}
}
