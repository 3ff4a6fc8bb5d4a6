/*
 * Level picker for the selected world. On enable it builds 16 tiles once, the last from the bonus
 * prefab, and refreshes their numbers, stars and locks; the bonus tile shows only when the world
 * has 45 stars. Each frame a drag moves the tiles directly and builds velocity, which moves them
 * after release and decays. The row is clamped between the two markers, scaled by the screen
 * aspect, and the arrows hide at the ends. When a tile sets startgame, the screen gives way to the
 * loading object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_LevelSelector : MenuMenu {

	public MenuMenu world_selector;
	public Menu_Win win;
	public GameObject loading;
	public GameObject bg;

	public Vector3 str;
	public float xoffset=100;
	public float yoffset=150;

	public GameObject prefab_levelitem;
	public GameObject prefab_levelitem_bonus;

	public Transform left_marker;
	public Transform right_marker;
	public GameObject left_scroller;
	public GameObject right_scroller;


	private float offset;
	private float arrowshowdelay;


	private List<Menu_LevelItem> items;

	public void SelectMenu(string name)
	{


		if(name=="Win")
		{
			win.main=this;
			SwitchMenu(win);
		}
		else if(name == "Main")
		{
			SwitchMenu(world_selector);
		}


	}

	void Start ()
	{
		StartC();
	}
	

	void OnEnable()
	{
		arrowshowdelay=0.1f;
		left_scroller.SetActive(false);
		right_scroller.SetActive(false);

		MenuBg.instance.stats.SetActive(true);
		if(items==null)items=new List<Menu_LevelItem>();

		// When a world is already chosen, this becomes the start screen so StartC fades it in.
		// Both switch flags are set so input works without a prior switch.
		if(BunnyMania2.world_idx>0)
		{
			Start_Here=true;
			world_selector.switch_finished=true;
			switch_finished=true;
		}
			SetupProperLevel();
		vel+=10;
	}

	public void ScrollLeft()
	{
		vel+=28;
	}

	public void ScrollRight()
	{
		vel-=28;
	}


	private float vel;
	void Update()
	{
		UpdateC();
		if(BunnyMania2.startgame)
		{
			BunnyMania2.startgame=false;
			gameObject.SetActive(false);
			bg.SetActive(false);
			loading.SetActive(true);
			left_scroller.SetActive(false);
			right_scroller.SetActive(false);
			return;
		}

		if(!world_selector.switch_finished)return;
		if(!switch_finished)return;
		if(GetComponent<Animation>().isPlaying)return;

		float newoff=0;

		// Touches on the arrow buttons don't count as drags.
		if(Control.touch_on && Control.touching != left_scroller && Control.touching!=right_scroller)	// dragging
		{
			vel-=vel*(Time.deltaTime*8);
			vel+=Control.touch_offset.x*Time.deltaTime*4;
			for(int i=0;i<items.Count;i++)
			{
				Vector3 r=items[i].transform.position;
				// Tiles follow the finger, scaled by 320 over the screen height.
				r.x+=(Control.touch_offset.x)*320/Screen.height;
				items[i].transform.position=r;
			}

		}
		else						// still
		{
			// Each frame the speed loses about 6 × deltaTime of itself.
			vel-=vel*(Time.deltaTime*(60/10));
			for(int i=0;i<items.Count;i++)
			{
				Vector3 r=items[i].transform.position;
				r.x+=vel;
				items[i].transform.position=r;
			}
		}

		float screenprop=(float)Screen.height/Screen.width;
		if(arrowshowdelay>0)
		{
			arrowshowdelay-=Time.deltaTime;
		}
		else
		{
		// After a 0.1 s delay, an arrow shows while the tile at that end lies more than 20 units
		// past its marker.
		left_scroller.SetActive(!(items[0].transform.position.x+20 >= left_marker.position.x*screenprop));
		right_scroller.SetActive(!(items[15].transform.position.x-20 < right_marker.position.x*screenprop));
		}

		// check limits:
		if(items[0].transform.position.x > left_marker.position.x*screenprop)
		{
			// Snaps the first tile onto the left marker and stops motion. If both limits apply,
			// the right one wins because it runs later.
			newoff = left_marker.position.x*screenprop-items[0].transform.position.x;
			vel=0;
		}
		if(items[15].transform.position.x < right_marker.position.x*screenprop)
		{
			newoff = right_marker.position.x*screenprop-items[15].transform.position.x;
			vel=0;
		}

		for(int i=0;i<items.Count;i++)
		{
			Vector3 r=items[i].transform.position;
			r.x+=newoff;
			items[i].transform.position=r;
		}
		newoff = 0;
	}


	public void SetupProperLevel()
	{

		// Tiles are created only while the list doesn't hold 16. Even indexes get yoffset, so
		// tiles pair up in columns: 0 and 1 sit at str.x, 2 and 3 at str.x+xoffset.
		if(items.Count !=16)
		for(int i=0;i<16;i++)
		{

			Vector3 s=str;
			if(((i)&1)==0)
				s.y+=yoffset;
			s.x+=(i/2)*xoffset;

			GameObject go=null;

			if(i== 15)go=(GameObject)Instantiate(prefab_levelitem_bonus,s,Quaternion.identity);
			else go=(GameObject)Instantiate(prefab_levelitem,s,Quaternion.identity);

			items.Add(go.GetComponent<Menu_LevelItem>());
			go.transform.parent=transform;
		}


		int cnts=0;
		int fls=0;
		for(int i=0;i<items.Count;i++)
		{
			int cn=BunnyMania2.getLVLStar(BunnyMania2.world_idx,i+1);
			cnts+=cn;

			if(cn>0)
				fls+=2;

			items[i].SetNum(i+1);
			items[i].SetStar(cn);

			// Each level with stars adds 2 to fls, counted in order, and tile i unlocks when i ≤
			// fls. With stars on levels 1 and 2, fls reaches 4, so tiles 0 to 4 unlock.
			if(i<=fls || BunnyMania2.unlockall)
			{
				items[i].SetLock(false);
			}
			else
			{
				items[i].SetLock(true);
			}
		}

		items[15].gameObject.SetActive(cnts>=(15*3));
	}
}
