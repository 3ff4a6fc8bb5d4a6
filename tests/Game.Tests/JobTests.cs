using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>One test a job (shared/jobs.md), run through the scenes as the start builds them.</summary>
	public class JobTests
	{
		[Fact]
		public void Start_IntroThenMainMenuWithFirstRunSettings()
		{
			Harness.Start("screen_width=1280", "screen_height=1000");
			Assert.Contains("Welcome", Harness.Run("wait 1", "screen"));
			string screen = Harness.Run("wait 3.6", "screen");
			Assert.Contains("Main menu", screen);
			Assert.Contains("Play", screen);
			Assert.Equal(0.7f, PlayerPrefs.GetFloat("music"));
			Assert.Equal(1f, PlayerPrefs.GetFloat("sound"));
			Assert.False(Harness.Find<SteamManager>().enabled);
			Assert.Equal(1000 - 120, Screen.height);
			Assert.Equal(1280, Screen.width);
		}
	}
}
