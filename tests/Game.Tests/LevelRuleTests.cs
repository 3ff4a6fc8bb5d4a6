/*
 * Checks level rules by writing state straight into the level and running frames rather than
 * playing it out. Walking starts level 2 with all three bunnies out and walking after 1.5 seconds.
 * Finish sets the first bunnies home and the next ones dead, then runs one frame so the level
 * checks for its end. Tests then read limits, popups, saved prefs, tool counts and bunny states.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules jobs 7, 8 and 11 rest on: star limits, the end popups, tool counts and who gets a tool.</summary>
	public class LevelRuleTests
	{
		/// <summary>Level 2 with its three bunnies let out of the hat at once and walking on the floor.</summary>
		static Level Walking()
		{
			Level l = LevelJobTests.Enter(2);
			// A starttimer of 1 lets every bunny leave the hat within the 1.5 second wait instead
			// of one by one.
			foreach (Bunny b in l.bunnies) b.starttimer = 1;
			Harness.Run("wait 1.5");
			return l;
		}

		/// <summary>Puts the first bunnies in the house and the next ones dead, then runs a frame.</summary>
		static void Finish(Level l, int home, int dead)
		{
			// For example, home 1 and dead 1 set bunny 0 home and bunny 1 dead, and leave the rest
			// untouched.
			for (int i = 0; i < home + dead; i++) l.bunnies[i].state = i < home ? Bunny.BUNNY_IN_HOUSE : Bunny.BUNNY_DEAD;
			Engine.Frame();
		}

		/// <summary>
		/// Level 2 has three bunnies: 3 × 50 = 150, and 150 × 3/4 = 112.5, which gives 112. Level
		/// 0's 4100 gives exactly 3075.
		/// </summary>
		[Theory]
		[InlineData(2, 150, 112)]
		[InlineData(0, 4100, 3075)]
		public void StarLimits_FiftyABunnyPlusVegetablesAndTwoStarsAtThreeQuarters(int level, int three, int two)
		{
			Level l = LevelJobTests.Enter(level);
			Assert.Equal(new[] { three, two }, new[] { l.star3_limit, l.star2_limit });
		}

		/// <summary>
		/// With limits 112 and 150, score 111 earns 1 star, 112 earns 2 and 150 earns 3. A saved
		/// 200 beats 150, so the score 200 and 1 star stay.
		/// </summary>
		[Theory]
		[InlineData(0, 111, 111, 1)]
		[InlineData(0, 112, 112, 2)]
		[InlineData(0, 150, 150, 3)]
		[InlineData(200, 150, 200, 1)]
		public void ResultPopup_StarsFromTheLimitsAndOnlyABetterScoreIsSaved(int saved, int score, int savedScore, int savedStars)
		{
			Level l = LevelJobTests.Enter(2, "world_1_level_2_score=" + saved, "world_1_level_2_star=1");
			l.score = score;
			Finish(l, 3, 0);
			Assert.Equal(new[] { savedScore, savedStars }, new[] { BunnyMania2.getLVLScore(1, 2), BunnyMania2.getLVLStar(1, 2) });
		}

		/// <summary>
		/// Level 0 has two bunnies. A tie (1 home, 1 dead) still wins. One home with one still out
		/// shows neither popup.
		/// </summary>
		[Theory]
		[InlineData(2, 0, true, false)]
		[InlineData(1, 1, true, false)]
		[InlineData(0, 2, false, true)]
		[InlineData(1, 0, false, false)]
		public void LevelEnd_OnceAllAreHomeOrDeadFailedOnlyWhenMoreDied(int home, int dead, bool result, bool failed)
		{
			Level l = LevelJobTests.Enter(0);
			Finish(l, home, dead);
			Assert.Equal(result, l.popup_end.activeSelf);
			Assert.Equal(failed, l.popup_failed.activeSelf);
		}

		/// <summary>
		/// 656 216 is next and 512 216 is retry in the result popup; 584 288 is retry and 440 288
		/// is exit in the failed popup. Next after level 16 goes to the menu with the index at 17.
		/// </summary>
		[Theory]
		[InlineData(2, true, "tap 656 216", "world1", 3)]
		[InlineData(16, true, "tap 656 216", "menu", 17)]
		[InlineData(2, true, "tap 512 216", "world1", 2)]
		[InlineData(2, false, "tap 584 288", "world1", 2)]
		[InlineData(2, false, "tap 440 288", "menu", 2)]
		public void EndPopups_NextRetryAndExit(int level, bool won, string tap, string scene, int next)
		{
			Level l = LevelJobTests.Enter(level);
			Finish(l, won ? 3 : 0, won ? 0 : 3);
			Harness.Run(tap, "wait 0.1");
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(next, BunnyMania2.level_idx);
			Assert.Equal(scene == "world1", Level.instance != l);
		}

		[Theory]
		[InlineData(213, Bunny.BUNNY_DRILL)]
		[InlineData(295, Bunny.BUNNY_SPADE)]
		[InlineData(378, Bunny.BUNNY_PICK)]
		[InlineData(460, Bunny.BUNNY_BUILD)]
		[InlineData(542, Bunny.BUNNY_BRIDGE)]
		[InlineData(625, Bunny.BUNNY_BOMB)]
		[InlineData(707, Bunny.BUNNY_ROCKET)]
		[InlineData(790, Bunny.BUNNY_PARACHUTE)]
		public void ToolCounts_EachGivenToolCountsDownAndAtZeroItIsRefused(int button, int tool)
		{
			Level l = Walking();
			HudToolbar tb = HudToolbar.instance;
			Harness.Run("tap " + button + " 48");
			Assert.Equal(tool, tb.toolcode);
			// Spacing the bunnies 200 apart lets each tap hit only one. The y is negated to make
			// the world point, as Tap expects.
			for (int i = 0; i < 3; i++) l.bunnies[i].pos.x = 300 + 200 * i;
			foreach (Bunny b in l.bunnies) LevelJobTests.Tap(new Vector3(b.pos.x, -b.pos.y));
			// A parachute sets haveParachute rather than the state, hence the alternative.
			Assert.All(l.bunnies, b => Assert.True(b.state == tool || b.haveParachute));
			// Three accepted taps bring the count to 0, after which selecting the tool is refused.
			Assert.Equal(0, l.GetToolNumFromState(tool));
			Harness.Run("tap 48 48", "tap " + button + " 48");
			Assert.Equal(Bunny.BUNNY_WALK, tb.toolcode);
			Assert.Same(tb.sfx_wrong, tb.GetComponent<AudioSource>().lastOneShot);
		}

		[Theory]
		[InlineData(213, "walk", 70, 200, "2 0 2")]
		[InlineData(213, "walk", 85, 200, "0 0 3")]
		[InlineData(213, "walk", 40, 20, "0 2 2")]
		[InlineData(213, "home", 10, 60, "24 2 2")]
		[InlineData(213, "drill", 10, 60, "2 2 2")]
		[InlineData(213, "fall", 10, 60, "19 2 2")]
		[InlineData(790, "fall", 10, 60, "19p 0 2")]
		[InlineData(790, "chute", 10, 60, "0p 0p 2")]
		[InlineData(460, "build", 60, 10, "6 0 2")]
		[InlineData(542, "stop", 60, 10, "1 0 3")]
		public void ClickTest_GivesTheToolToTheNearestBunnyThatMayTakeIt(int button, string a, int da, int db, string expected)
		{
			Level l = Walking();
			Bunny ba = l.bunnies[0], bb = l.bunnies[1];
			// The tap at x 500 lies between the first bunny, da to its left, and the second, db to
			// its right; the third, at 1100, is out of reach.
			ba.pos.x = 500 - da;
			bb.pos.x = 500 + db;
			l.bunnies[2].pos.x = 1100;
			if (a == "home") ba.SetState(Bunny.BUNNY_GO_HOUSE);
			if (a == "drill") ba.SetState(Bunny.BUNNY_DRILL);
			if (a == "build") ba.SetState(Bunny.BUNNY_BUILD);
			if (a == "stop") ba.SetState(Bunny.BUNNY_STOP);
			if (a == "chute") ba.haveParachute = true;
			if (a == "fall")
			{
				ba.SetState(Bunny.BUNNY_FALL);
				ba.pos.y -= 30;
				ba.onground = 0;
				ba.v.y = 1;
			}
			Harness.Run("tap " + button + " 48");
			LevelJobTests.Tap(new Vector3(500, -611));
			string Show(Bunny b) { return b.state + (b.haveParachute ? "p" : ""); }
			// Each expected string is the first bunny's state, the second's (with p for a
			// parachute), then tools left. In the second case nothing is taken and 3 remain, while
			// at 70 away a drill is taken and 2 remain.
			Assert.Equal(expected, Show(ba) + " " + Show(bb) + " " + l.GetToolNumFromState(HudToolbar.instance.toolcode));
		}

		[Theory]
		[InlineData(Bunny.BUNNY_STOP, Bunny.BUNNY_WALK, 3, Bunny.BUNNY_WALK, 1, 0)]
		[InlineData(Bunny.BUNNY_STOP, Bunny.BUNNY_DRILL, 3, Bunny.BUNNY_STOP, 3, 0)]
		[InlineData(Bunny.BUNNY_STOP, Bunny.BUNNY_BURN, 3, Bunny.BUNNY_BURN, 1, 0)]
		[InlineData(Bunny.BUNNY_STOP, Bunny.BUNNY_PARACHUTE, 3, Bunny.BUNNY_STOP, 2, 0)]
		[InlineData(Bunny.BUNNY_BUILD, Bunny.BUNNY_BUILD, 3, Bunny.BUNNY_BUILD, 2, 14)]
		[InlineData(Bunny.BUNNY_DRILL, Bunny.BUNNY_DRILL, 3, Bunny.BUNNY_DRILL, 3, 0)]
		[InlineData(Bunny.BUNNY_WALK, Bunny.BUNNY_DRILL, 0, Bunny.BUNNY_WALK, 0, 0)]
		public void SetStatePick_StopperLetGoOnlyToWalkBurnOrParachuteAndBuildersToppedUpBySeven(int from, int to, int left, int state, int count, int bricks)
		{
			Level l = Walking();
			Bunny b = l.bunnies[0];
			b.SetState(from);
			// Decrements the tool 3 - left times, so left 0 empties it; in the last case a walker
			// then refuses the drill.
			for (int i = left; i < 3; i++) l.DecToolNumFromState(to);
			b.SetStatePick(to, false);
			Engine.Frame();
			// For a builder given build again, the state stays, the count drops from 3 to 2 and
			// the brick counter reads 14.
			Assert.Equal(new[] { state, count, bricks }, new[] { b.state, l.GetToolNumFromState(to), b.num_brickcnt.GetNum() });
		}
	}
}
