/*
 * Checks the shipped game data in two ways. Each world's levels are played in fast-forward until
 * the end popup shows. Every language folder under the text resources must hold exactly the same
 * set of string ids. Each level begins with Harness.Start, so statics and prefs are fresh for
 * every run.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shipped data: every map loads and can be finished on foot; every language
	/// holds every id.</summary>
	public class DataTests
	{
		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		[InlineData(3)]
		[InlineData(4)]
		public void EveryMapOfTheWorldCanBeFinishedOnFoot(int world)
		{
			// World 1 level 1 is the tutorial's; its own test plays it.
			for (int level = world == 1 ? 2 : 1; level <= 16; level++)
			{
				Harness.Start();
				BunnyMania2.world_idx = world;
				BunnyMania2.level_idx = level;
				Application.LoadLevel(world);
				Engine.Frame();
				Level.instance.fast_forward = true;
				// The 20000-frame cap stops a level that never ends from looping forever; the
				// assert below then names the world and level that stuck.
				for (int f = 0; f < 20000 && !Level.instance.popup_end.activeSelf; f++) Engine.Frame();
				Assert.True(Level.instance.popup_end.activeSelf, "w" + world + " lvl" + level);
				Assert.True(Level.instance.bunnies.Count >= 2);
				Assert.Equal(0, Engine.errors);
			}
		}

		[Fact]
		public void EveryLanguageHoldsEveryId()
		{
			List<HashSet<string>> sets = new List<HashSet<string>>();
			foreach (string dir in Directory.GetDirectories(Path.Combine(Application.dataPath, "Resources/texts")))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(Path.Combine(dir, "strings.xml"));
				HashSet<string> ids = new HashSet<string>();
				// LastChild is taken as the root element, and only its "string" children count, so
				// other nodes such as comments are skipped.
				foreach (XmlNode n in doc.LastChild.ChildNodes)
					if (n.LocalName == "string") ids.Add(n.Attributes["name"].Value);
				sets.Add(ids);
			}
			// Comparing each set with the first is enough because SetEquals is symmetric: a
			// language with a missing or an extra id fails.
			Assert.Equal(5, sets.Count);
			foreach (HashSet<string> s in sets) Assert.True(s.SetEquals(sets[0]));
		}
	}
}
