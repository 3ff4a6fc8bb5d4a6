/*
 * Help screen with a text block you can drag. Dragging moves the first child directly and builds
 * velocity; after release the velocity carries the text and decays. The text springs back when its
 * top falls below zero or the last marker rises above zero. Each arrow shows only while more
 * content lies that way. Input waits until main's switch has finished.
 */
using UnityEngine;

public class Menu_Help : MenuMenu {

	public MenuMenu main;
	public Menu_Win win;
	public Transform last;


	public GameObject btn_scrollup;
	public GameObject btn_scrolldown;

	private Transform txt;
	private float v;


	void Start () {
		StartC();
		txt=transform.GetChild(0);
	}

	void OnEnable () {
		MenuBg.instance.stats.SetActive(false);
		btn_scrollup.SetActive(false);
		btn_scrolldown.SetActive(false);
	}
	
	void Update () {
		UpdateC();

		if(!main.switch_finished)return;

		Vector3 r=txt.position;


		if(Control.touch_on && Control.touching==txt.gameObject)
		{
			// Drag offsets are scaled by 360 over the screen height, so a drag across the full
			// screen height moves the text 360 units.
			r.y+=(Control.touch_offset.y)/Screen.height*1080/3;
			v+=((Control.touch_offset.y)-v*Time.deltaTime*5)/Screen.height*1080/3; 
		}
		else
		{
			r.y+=v*Time.deltaTime*5;
		}




		v-=v*Time.deltaTime*2;

		if(r.y<0)
		{
			r.y+=-r.y*Time.deltaTime*3;
		}

		if(last.position.y >0)
		{
			r.y-=last.position.y*Time.deltaTime*3;
		}

		// The 5-unit margins hide the arrows when the text is close to either end.
		btn_scrollup.SetActive(!(r.y<=5));
		btn_scrolldown.SetActive(!(last.position.y>=-5));


		txt.position=r;
	
	}


	public void ScrollUp()
	{
		v-=90;
	}

	public void ScrollDown()
	{
		v+=90;
	}


	public void SelectMenu(string name)
	{
		if(!main.switch_finished)return;

		if(name=="Win")
		{
			win.main=this;
			SwitchMenu(win);
		}
		else if(name == "Main")
		{
			SwitchMenu(main);
		}
	}
}
