/*
 * Taps through the menu and congrat scenes at fixed screen coordinates. Results are read from the
 * "screen" dump, the menu title, prefs and static game fields. Menu taps a point, waits a second
 * and returns the dump. Most tests first wait 4.6 seconds to pass the intro, which shows Welcome
 * and then the main menu.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 2-6 and 13 (shared/jobs.md), tapped through the menu and congrat scenes.</summary>
	public class MenuJobTests
	{
		static string Title() { return Harness.Find<MenuBg>().title.text; }

		static string Menu(string x, string y) { return Harness.Run("tap " + x + " " + y, "wait 1", "screen"); }

		/// <summary>Prefs giving world 1 this many stars, three a level.</summary>
		static string[] Stars(int n)
		{
			// (n + 2) / 3 rounds up: n = 19 gives 7 prefs, with levels 1-6 at 3 stars and level 7
			// at min(3, 19 - 18) = 1.
			string[] p = new string[(n + 2) / 3];
			for (int i = 0; i < p.Length; i++) p[i] = "world_1_level_" + (i + 1) + "_star=" + Math.Min(3, n - 3 * i);
			return p;
		}

		[Fact]
		public void MainMenu_TotalsButtonsBackKeyUnlockResetBuyNow()
		{
			Harness.Start("world_1_level_1_star=3", "world_1_level_1_score=500", "world_2_level_1_hint=1");
			string s = Harness.Run("wait 4.6", "screen");
			// The hint total is 10 - 1 used + 3 / 3 = 10.
			Assert.Contains("text \"x 3\"", s);
			Assert.Contains("text \"x 10\"", s);
			Assert.Contains("text \"Score: 500\"", s);
			// Each pair gives a main menu button's y and the title it opens; escape then returns
			// to the main menu.
			foreach (string[] b in new[] { new[] { "534", "Select a world" }, new[] { "444", "Options" }, new[] { "354", "Help" } })
			{
				Menu("512", b[0]);
				Assert.Equal(b[1], Title());
				Harness.Run("key escape", "wait 1");
				Assert.Equal("Main menu", Title());
			}
			// The opened link is written to the console, so Console.Out is captured. The finally
			// block restores it even if the tap throws.
			TextWriter console = Console.Out;
			StringWriter opened = new StringWriter();
			Console.SetOut(opened);
			try { Menu("842", "84"); }
			finally { Console.SetOut(console); }
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.BunnyMania2", opened.ToString());
			// 182 84 unlocks everything, which also gives world 1 level 15 three stars. 432 84
			// resets the saved progress and returns to the Welcome screen.
			Menu("182", "84");
			Assert.True(BunnyMania2.unlockall);
			Assert.Equal(3, BunnyMania2.getLVLStar(1, 15));
			Menu("432", "84");
			Assert.False(PlayerPrefs.HasKey("world_1_level_1_score"));
			Assert.Equal("x 0", Harness.Find<MenuBg>().txt_starnum.text);
			Assert.Equal("Welcome", Title());
		}

		[Fact]
		public void Options_SlidersLanguageAndResolutionAreSetAndSaved()
		{
			Harness.Start();
			string s = Harness.Run("wait 4.6", "tap 512 444", "wait 1", "tap 812 384", "tap 452 384", "tap 452 384",
				"down 632 564", "move 707 564", "up", "down 557 474", "up", "wait 0.2", "screen");
			// Dragging the music slider from 632 to 707 gives 0.75. Tapping the sound slider at
			// 557 gives 0.25 and plays the test clip.
			Assert.Equal(0.75f, BunnyMania2.music, 3);
			Assert.Equal(0.25f, BunnyMania2.sound, 3);
			Assert.Equal("sfx_test", BunnyMania2.instance.GetComponent<AudioSource>().lastOneShot.name);
			Assert.Contains("text \"Korean\"", s);
			Assert.Contains("text \"언어\"", s);
			Harness.Run("key escape", "wait 1");
			// Reload rereads the prefs file, so the asserts check what was written to it.
			PlayerPrefs.Reload();
			Assert.Equal(0.75f, PlayerPrefs.GetFloat("music"), 3);
			Assert.Equal("ko", PlayerPrefs.GetString("language"));
			s = Harness.Run("tap 512 444", "wait 1", "tap 812 294", "tap 942 294", "wait 0.2", "screen");
			Assert.Contains("text \"1280 x 720 windowed\"", s);
			Assert.Equal(720, Screen.height);
			PlayerPrefs.Reload();
			Assert.Equal(1280, PlayerPrefs.GetInt("screen_width"));
		}

		[Fact]
		public void Help_ScrolledTextEasesBackInsideItsLimits()
		{
			Harness.Start();
			// Dragging up by 200 moves the help text well out of place; after release it eases
			// back into a range of -1 to 0 within 3 seconds.
			Harness.Run("wait 4.6", "tap 512 354", "wait 1", "down 512 300", "move 512 100");
			Transform text = Harness.Named("help_text").transform.parent;
			Assert.True(text.position.y < -50);
			Harness.Run("up", "wait 3");
			Assert.InRange(text.position.y, -1f, 0f);
			// 932 234 scrolls the text down by more than 50.
			Harness.Run("tap 932 234", "wait 1");
			Assert.True(text.position.y > 50);
			Harness.Run("down 512 300", "move 512 500", "move 512 700", "up", "wait 4");
			Assert.InRange(Harness.Named("last").transform.position.y, 0f, 1f);
			Assert.Null(Harness.Named("scroll_down"));
			Assert.NotNull(Harness.Named("scroll_up"));
		}

		[Fact]
		public void WorldSelector_LockedWorldRefusedAndWorldOneOpensLevels()
		{
			// 19 stars are below the 20 that open world 2, so the tap at 832 444 is refused and
			// the world title stays.
			Harness.Start(Stars(19));
			string s = Harness.Run("wait 4.6", "tap 512 534", "wait 1", "tap 832 444", "wait 1", "screen");
			Assert.Equal("Select a world", Title());
			Assert.Equal(19, Regex.Matches(s, "star_on \\(star\\(").Count);
			Menu("512", "444");
			Assert.Equal("Select a level", Title());
			Assert.Equal(1, BunnyMania2.world_idx);
		}

		[Fact]
		public void LevelSelector_OpenLevelLoadsWorldExitReturnsToSelectorAndBonusItemLoadsLevel16()
		{
			Harness.Start("world_1_level_1_star=3");
			string s = Harness.Run("wait 4.6", "tap 512 534", "wait 1", "tap 512 444", "wait 1", "screen");
			// One starred level opens 2 × 1 + 1 = 3 levels.
			Assert.Equal(3, Regex.Matches(s, "\\(unlocked\\)").Count);
			s = Menu("132", "354");
			Assert.Equal("world1", Application.loadedLevelName);
			Assert.Equal(2, BunnyMania2.level_idx);
			Assert.Contains("text \"Level 2\"", s);
			Menu("48", "720");
			Menu("512", "312");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Equal("Select a level", Title());
			Harness.Start(Stars(45));
			// 45 stars, fifteen levels at three each, make the bonus item appear. Dragging left
			// scrolls it into view at 892.
			s = Harness.Run("wait 4.6", "tap 512 534", "wait 1", "tap 512 444", "wait 1", "down 900 300", "move 500 300", "move 100 300", "up", "wait 2", "screen");
			Assert.Contains("892  364  text \"Bonus level\"", s);
			s = Menu("892", "354");
			Assert.Equal(16, Level.instance.level_idx);
			Assert.Contains("512  456  text \"Bonus level\"", s);
		}

		[Fact]
		public void Congrat_StarsLaunchAndBurstAndButtonReturnsToMenu()
		{
			Harness.Start();
			Application.LoadLevel("congrat");
			Harness.Run("wait 1");
			GameObject star = Harness.Named("FlyStar0");
			// After a second the star has risen; by 2.5 seconds its renderer is off and its burst
			// child is active.
			Assert.True(star.transform.position.y > -3.8f);
			Harness.Run("wait 1.5");
			Assert.False(star.GetComponent<Renderer>().enabled);
			Assert.True(star.transform.GetChild(0).gameObject.activeSelf);
			Menu("512", "61");
			Assert.Equal("menu", Application.loadedLevelName);
		}
	}
}
