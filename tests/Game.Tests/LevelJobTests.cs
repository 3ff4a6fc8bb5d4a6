/*
 * Plays world 1 levels through the player's command interface. Enter resets the harness and hands
 * off to Load. Load loads the world scene and runs one frame; if map text is given, it writes that
 * text as the level 0 file for the following frame to read. Tap turns a world point into a screen
 * tap so commands can aim at bunnies, and Hud reads the four top counters. Most other taps hit HUD
 * buttons at fixed screen coordinates.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 7-12 (shared/jobs.md), played in the world scenes as the start builds them.</summary>
	public class LevelJobTests
	{
		/// <summary>Enters a world 1 level as the level selector does; level 0 is tests/data/allobjects.xml.</summary>
		internal static Level Enter(int level, params string[] prefs)
		{
			Harness.Start(prefs);
			// Level 0 reads the all-objects test map; any other level passes null, so Load keeps
			// the level's own file.
			return Load(level, level == 0 ? File.ReadAllText(Application.dataPath + "/testdata/allobjects.xml") : null);
		}

		/// <summary>Loads world 1 level `level`; a given map text is loaded instead, as level 0, from a file that is
		/// only there while the level starts.</summary>
		internal static Level Load(int level, string map)
		{
			BunnyMania2.world_idx = 1;
			BunnyMania2.level_idx = level;
			Application.LoadLevel(1);
			Engine.Frame();
			// The level index is overwritten after the first frame and the file is removed after
			// the second, so the written map is read during that second frame.
			string path = Application.dataPath + "/Resources/levels/w1/lvl0.xml";
			if (map != null)
			{
				File.WriteAllText(path, map);
				Level.instance.level_idx = 0;
			}
			// The finally block deletes the map even if the frame throws, so no stray level 0 file
			// is left for later tests. With no map, File.Delete on the absent file does nothing.
			try { Engine.Frame(); }
			finally { File.Delete(path); }
			return Level.instance;
		}

		/// <summary>Taps the screen where the main camera shows a world point.</summary>
		internal static void Tap(Vector3 world)
		{
			Vector3 s = Level.instance.cam.WorldToScreenPoint(world);
			// The "0" format rounds to whole pixels, and the invariant culture keeps a comma from
			// appearing in the command.
			Harness.Run(string.Format(CultureInfo.InvariantCulture, "tap {0:0} {1:0}", s.x, s.y));
		}

		static void Tap(Bunny b) { Tap(b.transform.position); }

		static int[] Hud()
		{
			HudTop h = Harness.Find<HudTop>();
			// The order is score, in house, in hat, in game; for example, {0, 0, 3, 1} below is
			// read in that order.
			return new[] { h.num_score.GetNum(), h.num_inhouse.GetNum(), h.num_inhat.GetNum(), h.num_ingame.GetNum() };
		}

		static bool Shown(string name) { return Harness.Named(name) != null; }

		[Fact]
		public void PlayLevel_BannerThenBunniesDropOneByOneWalkAndGoHome()
		{
			Level l = Enter(2);
			string s = Harness.Run("screen");
			Assert.Contains("text \"World 1\"", s);
			Assert.Contains("text \"Level 2\"", s);
			Harness.Run("wait 8");
			Bunny[] b = l.bunnies.ToArray();
			Assert.Equal(Bunny.BUNNY_WALK, b[0].state);
			Assert.True(b[1].starttimer > 0);
			Assert.Equal(new[] { 0, 0, 3, 1 }, Hud());
			float x = b[0].pos.x;
			Harness.Run("wait 1");
			Assert.True(b[0].pos.x > x + 20);
			// 894 48 is the fast-forward button (the controls test sees timeScale 10 after it), so
			// the walk home fits into six seconds.
			Harness.Run("tap 894 48", "wait 6");
			Assert.All(b, c => Assert.Equal(Bunny.BUNNY_IN_HOUSE, c.state));
			// Three bunnies home give 150, i.e. fifty each, matching the star-limit rule.
			Assert.Equal(new[] { 150, 3, 3, 0 }, Hud());
		}

		[Fact]
		public void Tools_SelectedTappedOntoBunniesCountedDownAndRefusedAtZero()
		{
			Level l = Enter(2);
			HudToolbar tb = HudToolbar.instance;
			// 790 48 selects the parachute; tapping every bunny uses them all, so the parachute
			// button's counter then reads 0.
			Harness.Run("tap 894 48", "wait 2.5", "tap 790 48");
			foreach (Bunny c in l.bunnies) Tap(c);
			Assert.All(l.bunnies, c => Assert.True(c.haveParachute));
			Assert.Equal(0, tb.buttons[9].GetComponent<HudNumber>().GetNum());
			// After switching to walk at 48 48, picking the used-up parachute is refused: toolcode
			// stays at walk and the wrong-sound clip is the last one shot.
			Harness.Run("tap 48 48", "tap 790 48");
			Assert.Equal(Bunny.BUNNY_WALK, tb.toolcode);
			Assert.Same(tb.sfx_wrong, tb.GetComponent<AudioSource>().lastOneShot);
			Bunny b = l.bunnies[0];
			Harness.Run("tap 213 48");
			Tap(b);
			Assert.Equal(Bunny.BUNNY_DRILL, b.state);
			// One drill handed out leaves 2 on the drill button.
			Assert.Equal(2, tb.buttons[2].GetComponent<HudNumber>().GetNum());
			Harness.Run("wait 0.1");
			int x = (int)b.pos.x;
			// After 0.1 seconds of drilling, the bottom-direction test at the bunny's x and y 645
			// returns 0 while the object-direction test returns 2.
			Assert.Equal(0, l.TestCollPixel(x, 645, CollisionB.DIR_BOTTOM));
			Assert.Equal(2, l.TestCollPixel(x, 645, CollisionB.DIR_OBJECT));
		}

		[Fact]
		public void LevelObjects_EveryTypeCreatedAndRunsAndTheHintBulbTogglesHints()
		{
			Level l = Enter(0, "world_2_level_1_hint=1", "world_2_level_2_star=3", "world_2_level_3_star=3");
			Assert.Equal("Bunny2 Obj_beehive1 Obj_chairlift2 Obj_chairlift_switch1 Obj_chairlift_wheel2 Obj_deathfog1 Obj_end1 Obj_hint_arrow1 Obj_hint_builder2 Obj_hint_num1 Obj_icebridge2 Obj_lift1 Obj_lift_switch1 Obj_passanger4 Obj_passanger_switch1 Obj_powerup15 Obj_sign17 Obj_str1 Obj_swamptrap1 Obj_tram1 Obj_treeeyes3 Obj_volflares2",
				string.Join(" ", l.objects.GroupBy(o => o.GetType().Name).OrderBy(g => g.Key, StringComparer.Ordinal).Select(g => g.Key + g.Count())));
			HudToolbar tb = HudToolbar.instance;
			// The bulb shows 10 minus used hints plus a third of the stars: with one hint used and
			// six stars, 10 - 1 + 2 = 11.
			Assert.Equal(11, tb.bulb.GetComponent<HudNumber>().GetNum());
			GameObject arrow = Harness.Find<Obj_hint_arrow>().gameObject;
			Assert.False(arrow.activeInHierarchy);
			// 134 720 is the hint bulb. The first tap shows the arrow and records the hint; the
			// second tap hides it.
			Harness.Run("tap 134 720");
			Assert.True(arrow.activeInHierarchy);
			Assert.True(BunnyMania2.getLVLHint(1, 0));
			Harness.Run("tap 134 720");
			Assert.False(arrow.activeInHierarchy);
			Harness.Run("tap 894 48", "wait 14");
			Assert.Equal(0, Engine.errors);
			Assert.Equal(4000, l.score);
			Assert.Equal(5, l.gear_drill);
			Assert.Equal(Bunny.BUNNY_DEAD, l.bunnies[0].state);
			Assert.InRange(l.bunnies[0].pos.x, 2496, 2592); // the fog's rectangle is x 2496-2688
			// Raised so that its rectangle ends just above the bunnies' path, the fog lets them walk under it.
			l = Load(0, File.ReadAllText(Application.dataPath + "/testdata/allobjects.xml").Replace("x=\"2496\" y=\"192\"", "x=\"2496\" y=\"160\""));
			Harness.Run("tap 894 48", "wait 14");
			Assert.True(l.bunnies[0].pos.x > 2688);
		}

		[Fact]
		public void Controls_PauseFastForwardPauseMenuZoomAndPan()
		{
			Level l = Enter(2);
			Bunny b = l.bunnies[0];
			Harness.Run("wait 1", "tap 976 48");
			float t = b.starttimer;
			// While paused, the next bunny's starttimer stays frozen.
			Harness.Run("wait 1");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(t, b.starttimer);
			// The pause mark is aligned 1.5 units in from the right edge and 2.2 (its vertical offset) down from the top.
			HudTop h = Harness.Find<HudTop>();
			Vector3 m = h.gui_camera.WorldToScreenPoint(h.mark_pause.transform.position);
			Assert.Equal("952 662", string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", m.x, m.y));
			// Unpausing and then pressing fast-forward sets the time scale to 10.
			Harness.Run("tap 976 48", "tap 894 48");
			Assert.Equal(10f, Time.timeScale);
			Harness.Run("tap 48 720");
			Assert.True(l.popup_pause.activeSelf);
			Assert.Equal(0f, Time.timeScale);
			Harness.Run("tap 512 456");
			Assert.False(l.popup_pause.activeSelf);
			// In the pause popup, 512 456 resumes and 512 384 restarts the level, which gives a
			// new Level.instance; 512 312 exits to the menu.
			Harness.Run("tap 48 720", "tap 512 384", "wait 1.5");
			Assert.NotSame(l, Level.instance);
			Camera cam = Level.instance.cam;
			// 976 432 zooms in and 976 336 zooms out. Repeated scrolling reaches 600 and 220, the
			// ends this level allows.
			Harness.Run("tap 976 432");
			Assert.True(cam.orthographicSize < 384);
			Harness.Run("tap 976 336", "tap 976 336", "tap 976 336");
			Assert.True(cam.orthographicSize > 384);
			Harness.Run("scroll -1", "scroll -1", "scroll -1");
			Assert.Equal(600, cam.orthographicSize);
			Harness.Run("scroll 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1");
			Assert.Equal(220, cam.orthographicSize);
			float x = cam.transform.position.x;
			Harness.Run("down 700 400", "move 500 400", "move 300 400", "up");
			Assert.True(cam.transform.position.x > x + 100);
			// A rightward drag moves the camera left, the opposite of the earlier leftward drag,
			// so two long drags pin it at its left limit of x 220.
			Harness.Run("down 20 400", "move 1000 400", "up", "down 20 400", "move 1000 400", "up");
			Assert.Equal(220, cam.transform.position.x);
			Harness.Run("tap 48 720", "tap 512 312", "wait 0.1");
			Assert.Equal("menu", Application.loadedLevelName);
		}

		[Fact]
		public void LevelEnd_ResultPopupCountsAndSavesAndWithAllSixtyStarredLeadsToCongrat()
		{
			// Stars every level 1-15 of all four worlds, 60 prefs; for example, i = 17 gives world
			// 2 level 3.
			Level l = Enter(2, Enumerable.Range(0, 60).Select(i => "world_" + (i / 15 + 1) + "_level_" + (i % 15 + 1) + "_star=1").ToArray());
			Harness.Run("tap 894 48", "wait 6.3");
			Assert.True(l.popup_end.activeSelf);
			PopupEnd end = Harness.Find<PopupEnd>();
			// The result score counts up: mid-way after 6.3 seconds, complete at 150 four seconds
			// later.
			Assert.InRange(end.score.GetNum(), 1, 149);
			Harness.Run("wait 4");
			Assert.Equal(150, end.score.GetNum());
			Assert.All(end.stars, s => Assert.Equal(Vector3.one, s.localScale));
			Assert.Equal(150, BunnyMania2.getLVLScore(1, 2));
			Assert.Equal(3, BunnyMania2.getLVLStar(1, 2));
			// With all sixty levels starred, the popup's button at 368 216 leads to the congrat
			// scene.
			Harness.Run("tap 368 216", "wait 0.1");
			Assert.Equal("congrat", Application.loadedLevelName);
		}

		[Fact]
		public void Tutorial_SlidesWithTimeStoppedThenGuidedSteps()
		{
			Level l = Enter(1);
			float t = Time.time;
			// At each of the three slides, the sprite clone count is the slides left plus the
			// backdrop. Time.time does not move, so game time is stopped until the tap.
			for (int n = 3; n > 0; n--)
			{
				Harness.Run("wait 1");
				Assert.Equal(n + 1, Engine.Objects().Count(g => g.name == "prefab_spr(Clone)")); // backdrop and slides left
				Assert.Equal(t, Time.time);
				Harness.Run("tap 512 384");
			}
			// Holding the drag for 1.2 seconds completes the pan step, after which the zoom-out
			// ring shows.
			Harness.Run("wait 1", "down 600 400", "move 500 400", "move 400 400", "wait 1.2", "up");
			Assert.True(Shown("ring_zoomout"));
			Harness.Run("scroll -1", "scroll -1", "scroll -1", "wait 11");
			Assert.True(Shown("ring_stop"));
			Harness.Run("tap 130 48", "wait 6.5");
			Tap(l.bunnies[0]);
			Harness.Run("wait 4");
			Tap(l.bunnies[1]);
			Harness.Run("wait 8");
			Assert.All(l.bunnies, b => Assert.Equal(Bunny.BUNNY_STOP, b.state));
			Assert.True(Shown("ring_walk"));
			// Walk is selected at 48 48; tapping the stopped bunnies with it frees them, and
			// control and the pause and fast-forward buttons return.
			Harness.Run("tap 48 48", "wait 0.5");
			Tap(l.bunnies[1]);
			Harness.Run("wait 0.5");
			Tap(l.bunnies[0]);
			Assert.All(l.bunnies, b => Assert.True(b.state == Bunny.BUNNY_WALK && !b.nocontrol));
			Assert.True(Shown("pause") && Shown("fastforward"));
		}
	}
}
