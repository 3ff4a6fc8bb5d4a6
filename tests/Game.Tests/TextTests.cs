using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>TextManager's strings (escapes, wrapping, unknown ids, language choice) and HudNumber's digits.</summary>
	public class TextTests
	{
		[Theory]
		[InlineData("@tutorial_3", "Don't let them fall too far!")]
		[InlineData("@help_text", "Guide the bunnies from the hat to the house.\n\nChoose")]
		[InlineData("@nope", "@nope")]
		[InlineData("@tutorial_1/20", "Bunnies drop from \nthe hat. Bring them \nhome to the house!")]
		public void GetLoc_UnescapesWrapsAtSpacesAndPassesUnknownIds(string id, string start)
		{
			Harness.Start();
			Assert.StartsWith(start, TextManager.instance.GetLoc(id));
		}

		[Theory]
		[InlineData("あいうえお。かき", "あいうえお。\nかき")]
		[InlineData("あいうえおーー。。か", "あいうえおーー。\n。か")]
		public void Wrap_JapaneseWidthScaledAndNoStartCharactersKeptOnTheLine(string text, string expected)
		{
			string file = Path.Combine(Application.dataPath, "Resources/texts/values-ja/strings.xml");
			byte[] shipped = File.ReadAllBytes(file);
			try
			{
				File.WriteAllText(file, "<resources><string name=\"t\">" + text + "</string></resources>");
				Harness.Start("language=ja");
				Assert.Equal(expected, TextManager.instance.GetLoc("@t/10"));
			}
			finally { File.WriteAllBytes(file, shipped); }
		}

		[Theory]
		[InlineData("de", SystemLanguage.Korean, "Optionen")]
		[InlineData("", SystemLanguage.Spanish, "Opciones")]
		[InlineData("", SystemLanguage.Japanese, "オプション")]
		[InlineData("", SystemLanguage.Unknown, "Options")]
		public void Language_FromPrefsElseSystemElseEnglish(string pref, SystemLanguage system, string expected)
		{
			Application.systemLanguage = system;
			try
			{
				if (pref == "") Harness.Start(); else Harness.Start("language=" + pref);
				Assert.Equal(expected, TextManager.instance.GetLoc("@title_options"));
			}
			finally { Application.systemLanguage = SystemLanguage.English; }
		}

		[Theory]
		[InlineData(0, "0")]
		[InlineData(7, "7")]
		[InlineData(105, "105")]
		[InlineData(1000, "1000")]
		[InlineData(12345, "2345")]
		public void HudNumber_ShowsDigitsWithoutLeadingZeros(int n, string shown)
		{
			GameObject go = new GameObject("n");
			for (int k = 1; k <= 1000; k *= 10) Player.Build.Sprite(Player.Build.Make("num" + k, go), "x");
			HudNumber h = go.AddComponent<HudNumber>();
			h.SetNum(n);
			Assert.Equal(shown, Digits(go));
			h.Show(false);
			h.Show(true);
			Assert.Equal(shown, Digits(go));
		}

		static string Digits(GameObject go)
		{
			string s = "";
			for (int k = 1000; k >= 1; k /= 10)
			{
				Transform d = go.transform.Find("num" + k);
				if (d.GetComponent<Renderer>().enabled) s += d.GetComponent<tk2dSprite>().CurrentSpriteName.Substring(7);
			}
			return s;
		}
	}
}
