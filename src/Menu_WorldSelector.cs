/*
 * World picker on a strip that scrolls sideways. Worlds sit 320 units apart, and the page index
 * trg runs from 0 for the first to -3 for the last. On enable, locks open at 20, 50 and 80 total
 * stars for worlds 2 to 4; unlockall forces them open and a license error keeps them shut.
 * Dragging moves the strip, at a quarter rate past either end, and on release it eases toward
 * trg×320. Selecting a world ignores the locks, but worlds 2 to 4 are refused under a license
 * error.
 */
using UnityEngine;

public class Menu_WorldSelector : MenuMenu {

	public MenuMenu main;
	public MenuMenu levelselector;
	public Menu_Win win;
	public GameObject lock2;
	public GameObject lock3;
	public GameObject lock4;

	public Transform scroller;

	public GameObject btn_scrollleft;
	public GameObject btn_scrollright;


	private Vector2 touchstart;
	private bool reset;
	private int trg;
	private float scrollblock;

	public void  SelectMenu(string name)
	{
		if(!main.switch_finished)return;
		btn_scrollleft.SetActive(false);
		btn_scrollright.SetActive(false);
		if(name=="Win")
		{
			win.main=this;
			SwitchMenu(win);
		}
		else if(name == "Main")
		{
			SwitchMenu(main);
		}
		else if (name == "LevelSelectorW1")
		{
			BunnyMania2.world_idx=1;
			SwitchMenu(levelselector);
		}
		else if(!BunnyMania2.license_error)	// disable any other worlds if license is no in good condition
		{
			if (name == "LevelSelectorW2")
			{
			BunnyMania2.world_idx=2;
				SwitchMenu(levelselector);
			}
			else if (name == "LevelSelectorW3")
			{
			BunnyMania2.world_idx=3;
				SwitchMenu(levelselector);
			}
			else if (name == "LevelSelectorW4")
			{
			BunnyMania2.world_idx=4;
				SwitchMenu(levelselector);
			}
		}
	}

	void Start ()
	{
		StartC();
	}


	void OnEnable()
	{
		btn_scrollleft.SetActive(false);
		btn_scrollright.SetActive(false);
		MenuBg.instance.stats.SetActive(true);
		int cnt=BunnyMania2.getStarnum();
		if(BunnyMania2.unlockall)
			cnt=100;

		if(BunnyMania2.license_error)
			cnt=0;

		if(cnt>=20)
			lock2.SetActive(false);
		if(cnt>=50)
			lock3.SetActive(false);
		if(cnt>=80)
			lock4.SetActive(false);

		reset=true;
	}

	public void ScrollLeft()
	{
		trg++;
		scrollblock=1.5f;
	}

	public void ScrollRight()
	{
		trg--;
		scrollblock=1.5f;
	}


	void Update()
	{
		UpdateC();
		if(!main.switch_finished)return;
		if(!switch_finished)return;

		if(GetComponent<Animation>().isPlaying)return;
		Vector3 r=scroller.position;

		// With no recent arrow press, trg comes from the position: x -500 gives (-500-160)/320,
		// which truncates to -2. An arrow press blocks this for 1.5 s so the chosen target isn't
		// overwritten while the strip eases toward it.
		if(scrollblock<=0)
			trg=((int)r.x-160)/320;
		else
			scrollblock-=Time.deltaTime;

		if(reset)
		{
			reset=false;
			// Resets the drag origin so the first frame after enable doesn't jump.
			touchstart=Control.touch;
		}

		btn_scrollleft.SetActive(!(trg==0));
		btn_scrollright.SetActive(!(trg==-3));


		if(Control.touch_press)
			touchstart=Control.touch;

		if(Control.touch_on)
		{
			float prop=320.0f/Screen.height;

			if(trg<-3 || trg>0) prop*=0.25f;
			r.x+=(Control.touch.x-touchstart.x)*prop;
			touchstart.x=Control.touch.x;
		}
		else
		{
			if(trg<-3)trg=-3;
			if(trg>0)trg=0;
			// Each frame the strip closes about 4 × deltaTime of the gap to the target page.
			r.x+=(trg*320-r.x)*Time.deltaTime*4;

		}


		scroller.position=r;

	}
}
