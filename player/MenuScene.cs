/*
 * Builds the menu scene in code. The shared fade clips are made first, then settings, the camera,
 * the text and sound managers, the background and seven menu roots, which are then wired to each
 * other and filled with buttons, texts and sliders. Menu needs fadeIn and fadeOut to exist
 * already, and both Menu and Background add their roots to the static list. That list, with the
 * hidden loading screen added last, finally becomes the TextManager's Autoinit. Btn and Back wrap
 * Build.Button with a text label, and LevelItem returns the prefabs the level selector
 * instantiates.
 */
using System.Collections.Generic;
using UnityEngine;
using Parts = Player.Build;

namespace Player
{
	/// <summary>
	/// Scene 0, menu: the background with the totals and each world's stars, the menus (intro, main,
	/// world and level selectors, options, help, win) and the loading screen. One world unit is a
	/// pixel, the screen centre is (0,0); every menu has its back button at the bottom left.
	/// </summary>
	public static class MenuScene
	{
		/// <summary>
		/// Every menu made through Menu shares this one pair of clips, so all menus fade over the
		/// same 0.3 seconds.
		/// </summary>
		static AnimationClip fadeIn, fadeOut;
		/// <summary>
		/// Holds the top-level objects whose texts the TextManager initialises; Build resets it
		/// before anything is added.
		/// </summary>
		static List<GameObject> roots;

		public static void Build()
		{
			fadeIn = Parts.AnimClip("menu_fadein", 0.3f);
			fadeOut = Parts.AnimClip("menu_fadeout", 0.3f);
			// Both clips animate only x and y scale, linearly from 0 to 1 or from 1 to 0 over 0.3
			// seconds; z is left as it is.
			foreach (string axis in new[] { "localScale.x", "localScale.y" })
			{
				fadeIn.SetCurve("", typeof(Transform), axis, AnimationCurve.Linear(0, 0, 0.3f, 1));
				fadeOut.SetCurve("", typeof(Transform), axis, AnimationCurve.Linear(0, 1, 0.3f, 0));
			}
			roots = new List<GameObject>();
			Parts.Settings();
			Parts.MainCamera(null);
			// Created with no roots; its Autoinit is replaced at the end of Build, once every menu
			// exists.
			TextManager tm = Parts.Texts();
			// The looping music source starts without a clip; the 60-second menu music is handed
			// to MenuSoundManager through its static nextMusic instead.
			Parts.Music(null);
			GameObject msm = Parts.Make("MenuSoundManager");
			Parts.Audio(msm);
			msm.AddComponent<MenuSoundManager>();
			MenuSoundManager.nextMusic = Parts.Sound("music_menu", 60);
			// Background adds MenuBg to roots before any menu, so it comes first in Autoinit.
			MenuBg bg = Background();

			Menu_Intro intro = Menu<Menu_Intro>("Intro", "@title_intro");
			Menu_Main main = Menu<Menu_Main>("MainMenu", "@title_main");
			Menu_WorldSelector ws = Menu<Menu_WorldSelector>("WorldSelector", "@title_worlds");
			Menu_LevelSelector ls = Menu<Menu_LevelSelector>("LevelSelector", "@title_levels");
			Menu_Options op = Menu<Menu_Options>("Options", "@title_options");
			Menu_Help help = Menu<Menu_Help>("Help", "@title_help");
			Menu_Win win = Menu<Menu_Win>("Win", "@title_win");

			intro.Start_Here = true;
			intro.timer = 4;
			Parts.Sprite(Parts.Make("logo", intro.gameObject, 0, 40), "logo");

			GameObject m = main.gameObject;
			main.worldselector = ws;
			main.options = op;
			main.help = help;
			main.LicenseError = Parts.Text(m, "license_error", "@license_error/40", 0, 240).gameObject;
			// Pairs of button name and SelectMenu parameter: button i is named items[2i] and opens
			// items[2i+1]; they stack down from y 150 in steps of 90, so exit sits at y -120.
			string[] items = { "play", "WorldSelector", "options", "Options", "help", "Help", "exit", "Exit" };
			for (int i = 0; i < 4; i++) Btn(m, items[2 * i], m, "SelectMenu", items[2 * i + 1], 0, 150 - 90 * i, 260, 70);
			Btn(m, "unlock_all", m, "UnlockAll", "", -330, -300, 220, 60);
			Btn(m, "reset_all", m, "ResetAll", "", -80, -300, 220, 60);
			// Built with no target and then pointed at its own object, so ShowLink goes to the
			// button's own object, where BuyNowButton is added.
			MenuButton buy = Btn(m, "buy_now", null, "ShowLink", "", 330, -300, 220, 70);
			buy.messageObject = buy.gameObject;
			buy.gameObject.AddComponent<BuyNowButton>();

			GameObject w = ws.gameObject;
			ws.main = main;
			ws.levelselector = ls;
			ws.win = win;
			ws.scroller = Parts.Make("scroller", w).transform;
			GameObject[] locks = new GameObject[4];
			// World buttons sit on the scroller 320 apart (x 0, 320, 640, 960), so moving the
			// scroller moves all of them; worlds 2 to 4 get a lock, world 1 none, so locks[0]
			// stays null.
			for (int i = 0; i < 4; i++)
			{
				GameObject b = Btn(ws.scroller.gameObject, "world" + (i + 1), w, "SelectMenu", "LevelSelectorW" + (i + 1), 320 * i, 60, 220, 220).gameObject;
				if (i == 0) continue;
				// In front of the world's button, its collider takes the taps until the lock is hidden.
				locks[i] = Parts.Make("lock", b, 0, 0, -1);
				Parts.Sprite(locks[i], "lock");
				Parts.Collider(locks[i], 220, 220);
				Parts.Text(locks[i], "label", "@unlock_w" + (i + 1) + "/20", 0, -60);
			}
			ws.lock2 = locks[1];
			ws.lock3 = locks[2];
			ws.lock4 = locks[3];
			// label is false here: the arrow buttons carry no text.
			ws.btn_scrollleft = Btn(w, "scroll_left", w, "ScrollLeft", "", -470, 60, 60, 120, false).gameObject;
			ws.btn_scrollright = Btn(w, "scroll_right", w, "ScrollRight", "", 470, 60, 60, 120, false).gameObject;
			Back(w);

			// Items sit in two rows 150 apart, 8 columns of 150; they scroll between x -380 and 380,
			// which the code reads as marker x times height/width.
			GameObject l = ls.gameObject;
			ls.world_selector = ws;
			ls.win = win;
			ls.bg = bg.gameObject;
			ls.str = new Vector3(-380, -30, 0);
			ls.xoffset = 150;
			ls.yoffset = 150;
			ls.prefab_levelitem = LevelItem(false);
			ls.prefab_levelitem_bonus = LevelItem(true);
			// For 1024×768, -506.67 × 768/1024 gives back -380, the scroll limit; the right marker
			// mirrors it at +506.67.
			ls.left_marker = Parts.Make("left_marker", l, -380 * 4 / 3f).transform;
			ls.right_marker = Parts.Make("right_marker", l, 380 * 4 / 3f).transform;
			ls.left_scroller = Btn(l, "scroll_left", l, "ScrollLeft", "", -480, 45, 50, 120, false).gameObject;
			ls.right_scroller = Btn(l, "scroll_right", l, "ScrollRight", "", 480, 45, 50, 120, false).gameObject;
			Back(l);

			GameObject o = op.gameObject;
			op.main = main;
			// Object names drop the @, e.g. label_music; rows fall at y 180, 90, 0 and -90,
			// matching the sliders at 180 and 90 and the value texts at 0 and -90.
			string[] labels = { "@music", "@sound", "@language", "@resolution" };
			for (int i = 0; i < 4; i++) Parts.Text(o, "label_" + labels[i].Substring(1), labels[i], -300, 180 - 90 * i);
			op.s_music = Slider(o, "s_music", 180);
			op.s_sfx = Slider(o, "s_sfx", 90);
			op.sfx_test = Parts.Sound("sfx_test", 0.5f);
			op.txt_language = Parts.Text(o, "txt_language", "", 120, 0);
			op.txt_resolution = Parts.Text(o, "txt_resolution", "", 120, -90);
			string[] steps = { "LangLeft", "LangRight", "ResolutionLeft", "ResolutionRight" };
			// Even i gives the left arrow at x -60 and odd i the right one at 300, either side of
			// the value texts at 120; i/2 picks the row, 0 for language and -90 for resolution.
			for (int i = 0; i < 4; i++) Btn(o, steps[i], o, steps[i], "", i % 2 == 0 ? -60 : 300, -90 * (i / 2), 60, 60, false);
			Btn(o, "apply", o, "ResolutionApply", "", 430, -90, 120, 60);
			Back(o);

			// Child 0 is the text block; it rests at y 0 and scrolls until its last line reaches 0.
			GameObject h = help.gameObject;
			GameObject block = Parts.Make("text", h, -40, 0);
			// With centre -105 and height 690, the collider spans y -450 to 240 relative to the
			// block.
			Parts.Collider(block, 560, 690).center = new Vector3(0, -105, 0);
			Parts.Text(block, "help_text", "@help_text/50", 0, 220);
			help.last = Parts.Make("last", block, 0, -430).transform;
			help.main = main;
			help.win = win;
			help.btn_scrollup = Btn(h, "scroll_up", h, "ScrollUp", "", 420, 150, 80, 80, false).gameObject;
			help.btn_scrolldown = Btn(h, "scroll_down", h, "ScrollDown", "", 420, -150, 80, 80, false).gameObject;
			Back(h);

			GameObject wn = win.gameObject;
			win.main = main;
			Parts.Text(wn, "win_text", "@win_text/40", 0, 100);
			win.last = Parts.Make("last", wn, 0, -100).transform;
			Back(wn);

			// Built inactive; the level selector holds it as its loading screen.
			GameObject lo = Parts.Inactive(Parts.Make("Loading"));
			Loading load = lo.AddComponent<Loading>();
			load.spr = lo.AddComponent<SpriteRenderer>();
			// Three frames are handed to Loading together with the SpriteRenderer it draws them
			// on.
			load.spr_loadings = new[] { new Sprite("loading_0"), new Sprite("loading_1"), new Sprite("loading_2") };
			Parts.Text(lo, "label", "@loading", 0, -250);
			ls.loading = lo;
			roots.Add(lo);
			// Turns the collected roots, background first and loading screen last, into the
			// TextManager's Autoinit, replacing the empty array Texts gave it.
			tm.Autoinit = roots.ConvertAll(g => g.transform).ToArray();
		}

		/// <summary>MenuBg: background, title, totals and the four worlds' star rows (stats).</summary>
		static MenuBg Background()
		{
			GameObject go = Parts.Make("MenuBg");
			roots.Add(go);
			Parts.Sprite(Parts.Make("background", go, 0, 0, 10), "menu_bg");
			MenuBg bg = go.AddComponent<MenuBg>();
			// stats is the container; each world's MenuStatfill sits 30 below the previous one (y
			// 0, -30, -60, -90) and carries its 1-based world index.
			bg.stats = Parts.Make("stats", go, -380, -70);
			GameObject star = Parts.Make("star");
			Parts.Sprite(star, "star_off");
			// The star template is shared by all four statfills.
			Parts.Prefab(star);
			for (int i = 0; i < 4; i++)
			{
				MenuStatfill f = Parts.Make("statfill" + (i + 1), bg.stats, 0, -30 * i).AddComponent<MenuStatfill>();
				f.world_idx = i + 1;
				f.prefab_star = star;
			}
			bg.title = Parts.Text(go, "title", "", 0, 330);
			Parts.Sprite(Parts.Make("star_icon", go, -440, 340), "star_on");
			bg.txt_starnum = Parts.Text(go, "txt_starnum", "", -400, 340);
			Parts.Sprite(Parts.Make("hint_icon", go, -440, 300), "bulb");
			bg.txt_hintnum = Parts.Text(go, "txt_hintnum", "", -400, 300);
			bg.txt_score = Parts.Text(go, "txt_score", "@score", 380, 340);
			return bg;
		}

		/// <summary>A menu root tagged MenuItem, fading by its Animation's clips through a MenuAnimator.</summary>
		static T Menu<T>(string name, string title) where T : MenuMenu
		{
			GameObject go = Parts.Make(name);
			go.tag = "MenuItem";
			Parts.Animation(go, fadeIn, fadeOut);
			MenuAnimator a = go.AddComponent<MenuAnimator>();
			a.FadeIn_anim = fadeIn;
			a.FadeOut_anim = fadeOut;
			T menu = go.AddComponent<T>();
			menu.title = title;
			// All three lengths take the 0.3 of the fade-out clip, so changing that clip's length
			// means changing the curves above with it.
			menu.FadeInLength = menu.FadeOutLength = menu.FadeOutTotalLength = fadeOut.length;
			roots.Add(go);
			return menu;
		}

		/// <summary>A button, labelled with the text id "@name" when label is set.</summary>
		static MenuButton Btn(GameObject parent, string name, GameObject target, string function, string parameter,
			float x, float y, float w, float h, bool label = true, bool back = false)
		{
			MenuButton b = Parts.Button(parent, name, target, function, parameter, x, y, w, h, back);
			// The label is a child at the button's centre with text id "@" + name, e.g. "@play".
			if (label) Parts.Text(b.gameObject, "label", "@" + name);
			return b;
		}

		static void Back(GameObject menu)
		{
			// Every back button sends SelectMenu("Main") to its own menu, is flagged as a back
			// button, and sits at (-420, -320), 160 by 60.
			Btn(menu, "back", menu, "SelectMenu", "Main", -420, -320, 160, 60, true, true);
		}

		/// <summary>Slider at half scale, so its knob (child 0, starting at the left end) follows the finger.</summary>
		static GameObject Slider(GameObject parent, string name, float y)
		{
			GameObject s = Parts.Make(name, parent, 120, y);
			// Half scale halves the children's offsets and the collider in world terms: the
			// 680-wide collider covers 340 units, and the knob at -300 starts 150 left of centre.
			s.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			Parts.Sprite(Parts.Make("knob", s, -300, 0, -1), "slider_knob");
			Parts.Sprite(s, "slider_bar");
			Parts.Collider(s, 680, 120);
			return s;
		}

		/// <summary>Level item prefab: the unlocked image is the button, the bonus item has a text for digits.</summary>
		static GameObject LevelItem(bool bonus)
		{
			GameObject go = Parts.Make(bonus ? "levelitem_bonus" : "levelitem");
			Menu_LevelItem it = go.AddComponent<Menu_LevelItem>();
			// Build.Button makes the unlocked child with its sprite and collider, sending
			// StartLevel to the item root; its tk2dSprite becomes the item's unlocked image.
			it.unlocked = Parts.Button(go, "unlocked", go, "StartLevel", "", 0, 0, 120, 120).GetComponent<tk2dSprite>();
			it.locked = Parts.Sprite(Parts.Make("locked", go), "world1_lvl_lock");
			it.stars = new tk2dSprite[3];
			// Three small stars at x -30, 0 and 30, 40 below the item and one unit in front of it.
			for (int i = 0; i < 3; i++) it.stars[i] = Parts.Sprite(Parts.Make("star" + i, go, 30 * i - 30, -40, -1), "star_small_off");
			if (bonus) Parts.Text(go, "label", "@bonus", 0, 10);
			else
			{
				// Ordinary items show a two-digit number from two sprites 28 apart.
				it.num1 = Parts.Sprite(Parts.Make("num1", go, -14, 10, -1), "number_0");
				it.num2 = Parts.Sprite(Parts.Make("num2", go, 14, 10, -1), "number_0");
			}
			return Parts.Prefab(go);
		}
	}
}
