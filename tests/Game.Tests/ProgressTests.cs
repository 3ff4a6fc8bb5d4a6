/*
 * Checks progress rules by seeding prefs through Harness.Start and reading menu text, static
 * queries or object state. Stars gives three stars a level, sixteen levels a world, and Key forms
 * each pref name. WorldSelector passes the intro, runs a hook that sets a static, then opens the
 * world selector, so the change is in place when the selector reads it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The progress rules the menus rest on: hints, congratulations, level and world locks, screen modes.</summary>
	public class ProgressTests
	{
		/// <summary>Prefs giving this many stars, three a level, from world 1 level 1 on.</summary>
		static IEnumerable<string> Stars(int n)
		{
			// n = 19 gives levels 1-6 three stars and level 7 one; after sixteen levels, i / 16
			// moves on to the next world.
			for (int i = 0; 3 * i < n; i++) yield return Key(i / 16 + 1, i % 16 + 1, "star=" + System.Math.Min(3, n - 3 * i));
		}

		static string Key(int w, int l, string rest) { return "world_" + w + "_level_" + l + "_" + rest; }

		[Theory]
		[InlineData(0, 0, 10)]
		[InlineData(4, 12, 10)]
		[InlineData(0, 2, 10)]
		[InlineData(13, 5, -2)]
		public void HintCount_IsTenLessUsedPlusAThirdOfStars(int used, int stars, int expected)
		{
			// Used hints are keyed backward from world 4 level 16, so they never overlap the star
			// keys. For example, 10 - 13 + 5 / 3 = -2, and 2 / 3 rounds to 0, giving 10.
			Harness.Start(Stars(stars).Concat(Enumerable.Range(0, used).Select(i => Key(4 - i / 16, 16 - i % 16, "hint=1"))).ToArray());
			Assert.Equal("x " + expected, Harness.Find<MenuBg>().txt_hintnum.text);
		}

		[Theory]
		[InlineData(0, 0, true)]
		[InlineData(2, 16, true)]
		[InlineData(4, 15, false)]
		[InlineData(1, 1, false)]
		public void Congratulations_NeedAStarOnEachOfTheSixtyLevels(int skipWorld, int skipLevel, bool expected)
		{
			List<string> prefs = new List<string>();
			for (int w = 1; w <= 4; w++)
				for (int l = 1; l <= 16; l++)
					if (w != skipWorld || l != skipLevel) prefs.Add(Key(w, l, "star=1"));
			Harness.Start(prefs.ToArray());
			Assert.Equal(expected, BunnyMania2.getCongratulations());
		}

		[Theory]
		[InlineData("", false, 1, false)]
		[InlineData("11", false, 5, false)]
		[InlineData("", true, 16, false)]
		[InlineData("333333333333332", false, 16, false)]
		[InlineData("333333333333333", false, 16, true)]
		public void LevelSelector_OpensTwiceTheStarredCountAndBonusAt45(string stars, bool unlockall, int open, bool bonus)
		{
			Harness.Start(stars.Select((c, i) => Key(2, i + 1, "star=" + c)).ToArray());
			BunnyMania2.world_idx = 2;
			BunnyMania2.unlockall = unlockall;
			Application.LoadLevel(0);
			Harness.Run("wait 0.1");
			List<Menu_LevelItem> items = Engine.Objects().Select(g => g.GetComponent<Menu_LevelItem>()).Where(i => i != null).ToList();
			Assert.Equal(Enumerable.Range(0, 16).Select(i => i < open), items.Select(i => i.unlocked.gameObject.activeSelf));
			Assert.Equal(bonus, items[15].gameObject.activeSelf);
		}

		[Theory]
		[InlineData(19, false, "111")]
		[InlineData(20, false, "011")]
		[InlineData(50, false, "001")]
		[InlineData(79, false, "001")]
		[InlineData(80, false, "000")]
		[InlineData(0, true, "000")]
		public void WorldLocks_OpenAt20_50_80OrUnlockAll(int stars, bool unlockall, string locked)
		{
			WorldSelector(stars, () => BunnyMania2.unlockall = unlockall);
			Menu_WorldSelector ws = Harness.Find<Menu_WorldSelector>();
			Assert.Equal(locked, string.Concat(new[] { ws.lock2, ws.lock3, ws.lock4 }.Select(l => l.activeSelf ? "1" : "0")));
		}

		[Fact]
		public void WorldLocks_LicenceErrorRefusesWorldTwo()
		{
			// Even with 100 stars, a licence error refuses world 2: world_idx stays 0 and the
			// selector stays open.
			WorldSelector(100, () => BunnyMania2.license_error = true);
			Harness.Run("tap 832 444", "wait 1");
			Assert.Equal(0, BunnyMania2.world_idx);
			Assert.True(Harness.Find<Menu_WorldSelector>().gameObject.activeSelf);
		}

		static void WorldSelector(int stars, System.Action afterIntro)
		{
			Harness.Start(Stars(stars).ToArray());
			Harness.Run("wait 4.6");
			afterIntro();
			Harness.Run("tap 512 534", "wait 1");
		}

		[Theory]
		[InlineData("1024", "768", 0, 8, 812, "1280 x 720 windowed")]
		[InlineData("1920", "1080", 0, 13, 812, "800 x 600 fullscreen")]
		[InlineData("1920", "1080", 1, 6, 812, "800 x 600 windowed")]
		[InlineData("800", "600", 1, 0, 452, "1920 x 1080 windowed")]
		[InlineData("1000", "700", 0, 0, 452, "1920 x 1080 windowed")]
		public void ScreenModes_IndexFullscreenThenWindowedAndStepRound(string w, string h, int full, int idx, int tapX, string label)
		{
			Harness.Start("screen_width=" + w, "screen_height=" + h, "screen_full=" + full);
			Assert.Equal(idx, BunnyMania2.GetScreenIdx());
			Harness.Run("wait 4.6");
			// The resolution is reset first, so the taps land at the 1024 x 768 coordinates the
			// options screen expects.
			Screen.SetResolution(1024, 768, false);
			Harness.Run("tap 512 444", "wait 1", "tap " + tapX + " 294");
			Assert.Equal(label, Harness.Find<Menu_Options>().txt_resolution.text);
		}
	}
}
