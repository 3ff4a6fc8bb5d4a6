/*
 * Builds a world scene in code for the given world number. It makes the settings, a GUI camera
 * high above the level, the main camera, the game area, the collision prefabs, the background, and
 * the Level with its prefabs from WorldPrefabs. Then come the HUD toolbar and top bar, the popups
 * and seventeen level art objects, plus the tutorial for world 1 or fog for the fog world.
 * GUI-side positions are in GUI-camera units, measured from the edges of a view 2·GuiSize high and
 * 2w wide. At the end every object under the GUI camera, inactive ones included, is moved to the
 * GUI layer.
 */
using UnityEngine;
using Parts = Player.Build;

namespace Player
{
	/// <summary>
	/// Scenes 1-4, world1..world4: the GUI camera with the HUD and popups (placed far above the
	/// level so rays of one camera never reach the other's colliders), the main camera, the game
	/// area, the collision mask, the background, the level with its art and (world 1) the tutorial.
	/// </summary>
	public static class WorldScene
	{
		/// <summary>
		/// GuiSize is the GUI camera's half height; HudScale shrinks 6-unit buttons to 1.56; GuiY
		/// is the height at which the GUI camera and tutorial slides sit.
		/// </summary>
		const float GuiSize = 8, HudScale = 0.26f, GuiY = 100000;
		const int FogWorld = 2;
		/// <summary>
		/// Toolbar order; the tutorial rings hang on entries 0 (walk) and 1 (stop).
		/// </summary>
		static readonly string[] tools = { "walk", "stop", "drill", "spade", "pick", "builder", "bbuilder", "bomb", "rocket", "parachute" };
		static readonly string[] veggies = { "radish", "carrot", "cauliflower", "corn", "salad" };

		public static void Build(int world)
		{
			// Half the GUI view width: for 1024×768, 8 × 1024 / 768 ≈ 10.67.
			float w = GuiSize * Screen.width / Screen.height;
			Parts.Settings();
			GameObject gui = Parts.Make("GUICamera", null, 0, GuiY, -10);
			Camera guiCam = gui.AddComponent<Camera>();
			guiCam.orthographicSize = GuiSize;
			// Depth 1 draws the GUI after a main camera left at the default depth.
			guiCam.depth = 1;
			gui.AddComponent<GUICamera>();
			TextMesh tutor = Parts.Text(gui, "tutor_text", "@tutorial_tap", 0, -5);
			// A child copy offset 0.05 right and down acts as a drop shadow and is switched off
			// along with the tutor text.
			Parts.Text(tutor.gameObject, "shadow", "@tutorial_tap", 0.05f, -0.05f);
			Parts.Inactive(tutor.gameObject);
			Camera cam = Parts.MainCamera(guiCam);
			cam.gameObject.AddComponent<CameraControl>();
			Parts.Texts(gui);
			Parts.Music(Parts.Sound("music_world" + world));

			GameObject area = Parts.Make("GameArea", null, 0, 0, 100);
			area.tag = "GameArea";
			// A 60000-square collider far behind the level.
			Parts.Collider(area, 60000, 60000);
			CollisionB col = Parts.Make("CollisionB").AddComponent<CollisionB>();
			GameObject sphere = Parts.Make("Coll_sphere");
			Parts.Sprite(sphere, "coll_sphere");
			sphere.AddComponent<Coll_sphere>();
			col.prefab_Coll_sphere = Parts.Prefab(sphere);
			GameObject capsule = Parts.Make("Coll_capsule");
			Coll_capsule cc = capsule.AddComponent<Coll_capsule>();
			cc.spr_s = Part(capsule, "spr_s", "coll_capsule_end");
			cc.spr_e = Part(capsule, "spr_e", "coll_capsule_end");
			cc.spr_c = Part(capsule, "spr_c", "coll_capsule");
			col.prefab_Coll_capsule = Parts.Prefab(capsule);
			// Start order: BGMove, then Level (it sets up BGMove and the toolbar), then HudToolbar,
			// then the level art whose Tutorialctrl hides toolbar buttons.
			GameObject bgo = Parts.Make("BG", null, 0, 0, 300);
			Parts.Sprite(bgo, "bg_world" + world);
			BGMove bg = bgo.AddComponent<BGMove>();
			bg.cam = cam;

			GameObject lgo = Parts.Make("Level");
			Level lvl = lgo.AddComponent<Level>();
			lvl.cam = cam;
			lvl.bg = bg;
			lvl.level_idx = 1;
			lvl.hintholder = Parts.Make("hints").transform;
			lvl.effects = new[] { Parts.Make("effect", null, 0, 0, 50).AddComponent<ParticleSystem>() };
			WorldPrefabs.Make(lvl, guiCam);

			GameObject hud = Parts.Make("HUD", gui, 0, 0, 10);
			GameObject tbo = Parts.Make("HudToolbar", hud);
			Parts.Audio(tbo);
			HudToolbar tb = tbo.AddComponent<HudToolbar>();
			tb.gui_camera = guiCam;
			tb.sfx_select = Parts.Sound("sfx_select");
			tb.sfx_wrong = Parts.Sound("sfx_wrong");
			tb.buttons = new HudButton[tools.Length];
			for (int i = 0; i < tools.Length; i++)
			{
				// Tools sit 1.72 apart, from 1 unit inside the left edge and 1 above the bottom;
				// walk and stop have no counter, the rest have two digits. With w ≈ 10.67,
				// parachute (i 9) lands at about x 5.81.
				tb.buttons[i] = Tool(tbo, tools[i], tbo, "PushTool", tools[i], 1 - w + i * 1.72f, 1 - GuiSize, i > 1 ? 2 : 0);
				// Every tool button starts inactive.
				Parts.Inactive(tb.buttons[i].gameObject);
			}
			// Fast-forward and pause sit 2.72 and 1 in from the right edge, 1.72 apart like the
			// tools.
			tb.common = new[] { Tool(tbo, "fastforward", tbo, "PushFastForward", "", w - 2.72f, 1 - GuiSize), Tool(tbo, "pause", tbo, "PushPause", "", w - 1, 1 - GuiSize) };
			tb.lightning = Tool(tbo, "lightning", tbo, "PushLightning", "", 4.6f - w, GuiSize - 1);
			tb.lightning.switch_by_icon = true;
			tb.bulb = Tool(tbo, "bulb", tbo, "PushHint", "", 2.8f - w, GuiSize - 1, 2);
			Icon(hud, "pausemenu", lgo, "ShowPauseMenu", 1 - w, GuiSize - 1);
			// The zoom buttons act on press rather than release, and their messages go to the
			// Level.
			Icon(hud, "zoomin", lgo, "ZoomIn", w - 1, 1).activate_when_release = false;
			MenuButton zoomout = Icon(hud, "zoomout", lgo, "ZoomOut", w - 1, -1);
			zoomout.activate_when_release = false;

			GameObject top = Parts.Make("HudTop", hud, 0, GuiSize - 0.8f);
			HudTop ht = top.AddComponent<HudTop>();
			ht.gui_camera = guiCam;
			// The score has five digits 0.4 apart leftwards from x 1.6; the three counters have
			// two digits each, at x 2.8, 4 and 5.2.
			ht.num_score = Parts.Digits(Parts.Make("num_score", top, 1.6f), 5, 0.4f);
			ht.num_inhouse = Parts.Digits(Parts.Make("num_inhouse", top, 2.8f), 2, 0.4f);
			ht.num_inhat = Parts.Digits(Parts.Make("num_inhat", top, 4), 2, 0.4f);
			ht.num_ingame = Parts.Digits(Parts.Make("num_ingame", top, 5.2f), 2, 0.4f);
			ht.mark_pause = Mark(top, "mark_pause", guiCam);
			ht.mark_fastforward = Mark(top, "mark_fastforward", guiCam);

			// Pause buttons stack at x 0 from y 1.5 down by 1.5 (1.5, 0, -1.5); end buttons run
			// across from x -3 in steps of 3 at y -3.5; failed buttons sit at x -1.5 and 1.5, y
			// -2.
			lvl.popup_pause = Popup(gui, "popup_pause", "@pause", 0, 1.5f, 0, -1.5f, "Continue", "Restart", "Exit");
			lvl.popup_pause.AddComponent<PopupPause>();
			lvl.popup_end = Popup(gui, "popup_end", "@level_complete", -3, -3.5f, 3, 0, "PauseExit", "PauseRetry", "PauseNext");
			PopupEnd pe = lvl.popup_end.AddComponent<PopupEnd>();
			pe.stars = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				pe.stars[i] = Part(lvl.popup_end, "star" + i, "star", 2 * i - 2, 2).transform;
				Parts.Make("sparks", pe.stars[i].gameObject).AddComponent<ParticleSystem>();
			}
			pe.vegetables = new GameObject[veggies.Length];
			for (int i = 0; i < veggies.Length; i++)
			{
				pe.vegetables[i] = Part(lvl.popup_end, veggies[i], "veg_" + veggies[i], 1.5f * i - 3, 0.5f);
				Parts.Text(pe.vegetables[i], "count", "", 0.5f, -0.5f);
			}
			pe.highscore = Parts.Text(lvl.popup_end, "highscore", "@highscore", 0, -1);
			pe.score = Parts.Digits(Parts.Make("score", lvl.popup_end, 1, -2), 5, 0.5f);
			pe.music_win = Parts.Sound("music_win");
			lvl.popup_failed = Popup(gui, "popup_failed", "@level_failed", -1.5f, -2, 3, 0, "PauseExit", "PauseRetry");
			lvl.popup_failed.AddComponent<PopupFailed>().music_fail = Parts.Sound("music_fail");
			// All three popups are built and then switched off; popup_start stays active.
			foreach (GameObject p in new[] { lvl.popup_pause, lvl.popup_end, lvl.popup_failed }) Parts.Inactive(p);
			GameObject start = Part(gui, "popup_start", "popup_start", 0, 2, 6);
			PopupStart ps = start.AddComponent<PopupStart>();
			ps.txt_world = Parts.Text(start, "txt_world", "", 0, 0.5f);
			ps.txt_level = Parts.Text(start, "txt_level", "", 0, -0.5f);

			// Seventeen unparented art pieces named level<world>_<i>; world 1's tutorial hangs
			// under piece 1.
			lvl.level_gfx = new GameObject[17];
			for (int i = 0; i < lvl.level_gfx.Length; i++) lvl.level_gfx[i] = Part(null, "level_gfx" + i, "level" + world + "_" + i);
			if (world == 1) MakeTutorial(lvl.level_gfx[1], tb, gui, zoomout.gameObject);
			if (world == FogWorld)
			{
				GameObject fog = Parts.Make("Fog");
				for (int i = 0; i < 6; i++) Part(fog, "fog" + i, "fog");
				fog.AddComponent<Fog>();
			}
			// Passing true includes inactive children, so the hidden popups, tool buttons, tutor
			// text and rings also go on the GUI layer.
			foreach (Transform t in gui.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = LayerMask.NameToLayer("GUI");
		}

		/// <summary>The slides (loaded by Tutorial) and the guided steps with their rings.</summary>
		static void MakeTutorial(GameObject gfx, HudToolbar tb, GameObject gui, GameObject zoomout)
		{
			GameObject go = Parts.Make("tutorial", gfx);
			Tutorial tu = go.AddComponent<Tutorial>();
			// The slide prefab sits at GuiY, in front of the GUI camera at z 20.
			GameObject spr = Parts.Make("prefab_spr", null, 0, GuiY, 20);
			spr.AddComponent<SpriteRenderer>().sprite = new Sprite("tutorial_slide");
			tu.prefab_spr = Parts.Prefab(spr);
			tu.images = new[] { "1", "2", "3" };
			Tutorialctrl tc = go.AddComponent<Tutorialctrl>();
			tc.tb = tb;
			tc.ring_move = Ring(gui, "ring_move", "@tutorial_move");
			// Only ring_move gets a looping one-second legacy clip; the other three rings get a
			// RingAnm ending at scale 1.5.
			Parts.Animation(tc.ring_move, Parts.AnimClip("tutor_movemap", 1, WrapMode.Loop));
			tc.ring_zoomout = Ring(zoomout, "ring_zoomout", "@tutorial_zoomout");
			tc.ring_stop = Ring(tb.buttons[1].gameObject, "ring_stop", "@tutorial_stop");
			tc.ring_walk = Ring(tb.buttons[0].gameObject, "ring_walk", "@tutorial_walk");
			foreach (GameObject r in new[] { tc.ring_zoomout, tc.ring_stop, tc.ring_walk }) r.AddComponent<RingAnm>().scl_end = 1.5f;
		}

		static GameObject Ring(GameObject parent, string name, string text)
		{
			GameObject go = Parts.Make(name, parent);
			go.AddComponent<SpriteRenderer>().sprite = new Sprite("ring");
			Parts.Text(go, "text", text, 0, -1);
			// Rings start inactive, each with its text one unit below.
			return Parts.Inactive(go);
		}

		static GameObject Part(GameObject parent, string name, string sprite, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = Parts.Make(name, parent, x, y, z);
			Parts.Sprite(go, sprite);
			return go;
		}

		/// <summary>A HUD button: background "icon", an icon child, HudScale, on release or press.</summary>
		static MenuButton Icon(GameObject parent, string name, GameObject target, string function, float x, float y, string parameter = "")
		{
			MenuButton b = Parts.Button(parent, name, target, function, parameter, x, y, 6, 6);
			// The btn_name sprite from Build.Button is replaced by the shared icon background; the
			// picture itself is the icon_name child.
			b.GetComponent<tk2dSprite>().SetSprite("icon");
			b.transform.localScale = Vector3.one * HudScale;
			Part(b.gameObject, "icon", "icon_" + name);
			return b;
		}

		static HudButton Tool(GameObject parent, string name, GameObject target, string function, string parameter, float x, float y, int digits = 0)
		{
			GameObject go = Icon(parent, name, target, function, x, y, parameter).gameObject;
			// Digits are one unit apart, starting at (2, -2) in the button's unscaled space.
			if (digits > 0) Parts.Digits(go, digits, 1, 2, -2);
			return go.AddComponent<HudButton>();
		}

		static AspectRatioObject Mark(GameObject parent, string name, Camera cam)
		{
			AspectRatioObject a = Part(parent, name, name).AddComponent<AspectRatioObject>();
			a.align_camera = cam;
			a.horizontal_align = AspectRatioObject.ALIGNS_H.RIGHT;
			a.offsetH = 1.5f;
			a.vertical_align = AspectRatioObject.ALIGNS_V.TOP;
			a.offsetV = 2.2f;
			return a;
		}

		/// <summary>A popup (background that blocks touches behind it, title, labelled buttons
		/// sending their names to the popup itself).</summary>
		static GameObject Popup(GameObject gui, string name, string title, float x, float y, float dx, float dy, params string[] functions)
		{
			GameObject p = Part(gui, name, name, 0, 0, 5);
			// One unit behind the popup, tagged BlockTouch, its 100 by 40 collider is larger than
			// the whole GUI view (16 high, about 21 wide at 4:3).
			GameObject block = Parts.Make("block", p, 0, 0, 1);
			block.tag = "BlockTouch";
			Parts.Collider(block, 100, 40);
			Parts.Text(p, "title", title, 0, 3.5f);
			for (int i = 0; i < functions.Length; i++)
			{
				MenuButton b = Parts.Button(p, functions[i], p, functions[i], "", x + i * dx, y + i * dy, 4, 1.2f);
				// Labels drop the Pause prefix and are lowercased: PauseRetry shows @retry, and
				// Continue shows @continue.
				Parts.Text(b.gameObject, "label", "@" + functions[i].Replace("Pause", "").ToLower());
			}
			return p;
		}
	}
}
