/*
 * Runs the in-level tool bar, where button_codes, tool_codes and buttons share one index per tool.
 * Setup picks the buttons the level allows, lays them out left to right from the screen's left
 * edge, and places the common buttons right to left from the right edge. The Push methods change
 * the selection or level state and play a select or wrong sound. Update keeps the gear counts and
 * the common buttons' scale current.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudToolbar : MonoBehaviour
{
	public Camera gui_camera;
	public AudioClip sfx_select;
	public AudioClip sfx_wrong;

	public HudButton[] buttons;
	public HudButton[] common;
	public HudButton lightning;
	public HudButton bulb;
	string[] button_codes = {"walk","stop","drill","spade","pick","builder","bbuilder","bomb","rocket","parachute"};
	int[] tool_codes = { Bunny.BUNNY_WALK, Bunny.BUNNY_STOP, Bunny.BUNNY_DRILL, Bunny.BUNNY_SPADE, Bunny.BUNNY_PICK, Bunny.BUNNY_BUILD, Bunny.BUNNY_BRIDGE, Bunny.BUNNY_BOMB, Bunny.BUNNY_ROCKET, Bunny.BUNNY_PARACHUTE };
	public static HudToolbar instance;

	List<HudButton> activetools;
	Level lvl;

	[HideInInspector]public int toolcode = -1;
	string strtool;
	HudButton tool;
	Vector3 scale;
	bool showhint;
	bool nohint;

	void Awake()
	{
		instance = this;
		// The scale follows the aspect ratio. At 16:9 (about 1.78) it is 0.25*1.78/1.77+0.07,
		// about 0.32.
		scale = Vector3.one * (0.25f*Screen.width/Screen.height/1.77f+0.07f);
	}

	void Start()
	{
		Setup();
		SetupBulb();
	}

	void Update()
	{
		for (int i=0; i<common.Length; i++)
		{
			if (common[i].transform.localScale.x != scale.x)
			{
				common[i].transform.localScale = scale;
			}
		}
		for (int i=0; i<buttons.Length; i++)
		{
			RefreshCnt(i);
		}
	}

	/// <summary>
	/// Returns how many uses the button's tool has left: 0 for a hidden button, the level's gear
	/// count for counted tools, and 1 for any other code, such as walk or stop. It depends on
	/// toolcode having been assigned in Setup.
	/// </summary>
	public int RefreshCnt(int i)
	{
		if (!buttons[i].gameObject.activeInHierarchy) return 0;
		if (buttons[i].toolcode == Bunny.BUNNY_DRILL) { buttons[i].SetNum(lvl.gear_drill); return lvl.gear_drill; }
		if (buttons[i].toolcode == Bunny.BUNNY_SPADE) { buttons[i].SetNum(lvl.gear_spade); return lvl.gear_spade; }
		if (buttons[i].toolcode == Bunny.BUNNY_PICK) { buttons[i].SetNum(lvl.gear_pick); return lvl.gear_pick; }
		if (buttons[i].toolcode == Bunny.BUNNY_BUILD) { buttons[i].SetNum(lvl.gear_builder); return lvl.gear_builder; }
		if (buttons[i].toolcode == Bunny.BUNNY_BRIDGE) { buttons[i].SetNum(lvl.gear_bbuilder); return lvl.gear_bbuilder; }
		if (buttons[i].toolcode == Bunny.BUNNY_BOMB) { buttons[i].SetNum(lvl.gear_bomb); return lvl.gear_bomb; }
		if (buttons[i].toolcode == Bunny.BUNNY_ROCKET) { buttons[i].SetNum(lvl.gear_rocket); return lvl.gear_rocket; }
		if (buttons[i].toolcode == Bunny.BUNNY_PARACHUTE) { buttons[i].SetNum(lvl.gear_parachute); return lvl.gear_parachute; }
		return 1;
	}


	public void Setup()
	{
		lvl = Level.instance;
		Vector3 off;
		activetools = new List<HudButton>();
		activetools.Add (buttons[0]);
		// Walk is always offered, and stop is left out only on level index 16.
		if (BunnyMania2.level_idx != 16)
		{
			activetools.Add (buttons[1]);
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].toolcode = tool_codes[i];
		}
		if (lvl.gear_drill_on) activetools.Add(buttons[2]);
		if (lvl.gear_spade_on) activetools.Add(buttons[3]);
		if (lvl.gear_pick_on) activetools.Add(buttons[4]);
		if (lvl.gear_builder_on) activetools.Add(buttons[5]);
		if (lvl.gear_bbuilder_on) activetools.Add(buttons[6]);
		if (lvl.gear_bomb_on) activetools.Add(buttons[7]);
		if (lvl.gear_rocket_on) activetools.Add(buttons[8]);
		if (lvl.gear_parachute_on) activetools.Add(buttons[9]);

		Vector3 p = gui_camera.ViewportToWorldPoint(Vector3.zero);

		Vector3 pp = activetools[0].transform.position;
		pp.x = p.x;

		// Only off.x is used, as the spacing; at 16:9 it is 1.3+0.78*1.25, about 2.27 units.
		// Reading activetools[1] needs at least two active buttons.
		off = activetools[1].transform.position - activetools[0].transform.position;
		off.x = 1.3f + ((float)Screen.width/(float)Screen.height-1)*1.25f;
		
		// The first button sits 1.75/3 of a spacing in from the viewport's left edge, about 1.32
		// units at 16:9. The common buttons mirror this from the right edge.
		pp.x += off.x/3 * 1.75f;
		for (int i=0; i<activetools.Count; i++)
		{
			activetools[i].gameObject.SetActive (true);
			activetools[i].transform.position = pp;
			activetools[i].transform.localScale = scale;
			pp.x += off.x;
		}
		p = gui_camera.ViewportToWorldPoint(Vector3.one);
		pp = activetools[0].transform.position;
		pp.x = p.x;
		pp.x -= off.x/3 * 1.75f;
		for (int i=common.Length-1; i>=0; i--)
		{
			common[i].transform.position = pp;
			pp.x -= off.x;
		}
		PushTool("walk");
		for (int i = 2; i < buttons.Length; i++)
		{
			RefreshCnt(i);
		}
	}

	public void PushTool(string tooltype)
	{
		if (strtool == tooltype) return;
		if (strtool == "lightning")
		{
			lightning.SwitchOff();
		}
		// Each pass refreshes that button's count label. Only the matching code can change the
		// selection, and a count of 0, which includes a hidden button, plays the wrong sound and
		// keeps the current tool.
		for (int i = 0; i < button_codes.Length; i++)
		{
			int n = RefreshCnt(i);
			if (tooltype == button_codes[i])
			{
				if (n>0)
				{
					if (tool != null)
					{
						tool.SwitchOff();
					}
					tool = buttons[i];
					strtool = tooltype; 
					tool.SwitchOn(); 
					toolcode = tool_codes[i];
					GetComponent<AudioSource>().PlayOneShot(sfx_select, BunnyMania2.sound);
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(sfx_wrong, BunnyMania2.sound);
				}
			}
		}
	}

	void PushFastForward()
	{
		Level.instance.fast_forward = !Level.instance.fast_forward;
		if (Level.instance.fast_forward)
		{
			common[0].SwitchOn();
		}
		else
		{
			common[0].SwitchOff();
		}
		Level.instance.SetTimescales();
	}

	public void PushPause()
	{
		Level.instance.pause = !Level.instance.pause;
		if (Level.instance.pause)
		{
			common[1].SwitchOn();
		}
		else
		{
			common[1].SwitchOff();
		}
		Level.instance.SetTimescales();
	}

	public void PushLightning()
	{
		// Unless lightning is already current, this call matches no button code and changes
		// nothing. The previous tool button is switched off but stays in tool, so a later PushTool
		// of another code first switches lightning off.
		PushTool("lightning");
		strtool = "lightning";
		toolcode = Bunny.BUNNY_BURN;
		if (tool != null)
		{
			tool.SwitchOff();
		}
		lightning.SwitchOn ();
		GetComponent<AudioSource>().PlayOneShot(sfx_select, BunnyMania2.sound);
	}

	public void PushHint()
	{
		if (nohint)
		{
			GetComponent<AudioSource>().PlayOneShot(sfx_wrong, BunnyMania2.sound);
			return;
		}
		GetComponent<AudioSource>().PlayOneShot(sfx_select, BunnyMania2.sound);
		showhint = !showhint;
		// Records that the hint was used for this world and level before the bulb is redrawn, so
		// SetupBulb treats it as shown.
		BunnyMania2.setLVLHint(BunnyMania2.world_idx, BunnyMania2.level_idx);
		Level.instance.ShowHint(showhint);
		SetupBulb();
	}

	public void SetupBulb()
	{
		int star = BunnyMania2.getStarnum();
		int hint = BunnyMania2.getHintnum(star);
		bool showed = BunnyMania2.getLVLHint(BunnyMania2.world_idx, BunnyMania2.level_idx);
		bool none = hint==0 && !showed;
		if (none)
		{
			// nohint is only set here and never cleared, so with no hints left and none shown,
			// PushHint keeps refusing.
			nohint = true;
		}
		if (showed)
		{
			bulb.SetNum(-1);
		}
		else
		{
			bulb.SetNum(hint);
		}
		if (none)
		{
			bulb.SetIconImage("icon_hint_inactive");
		}
		else
		{
			if (showhint)
			{
				bulb.SetIconImage("icon_hint_on");
			}
			else
			{
				bulb.SetIconImage("icon_hint_off");
			}
		}
	}

	public int GetCurrentTool()
	{
		// Returns -1 until a tool is chosen, and BUNNY_BURN while lightning is active.
		return toolcode;
	}
}
