using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the player afresh for each test: the game's static fields back at their
	/// first values, an empty scene list, and a prefs file of the test's own.</summary>
	public static class Harness
	{
		static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

		static Harness()
		{
			foreach (Type t in typeof(Level).Assembly.GetTypes())
			{
				if (t.Namespace == "UnityEngine" || t.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
			}
		}

		/// <summary>Resets everything, writes the given prefs ("key=value" pairs: ints, floats
		/// with a point, else strings) and loads the menu scene.</summary>
		public static void Start(params string[] prefs)
		{
			foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value);
			Engine.Reset();
			UnityEngine.Random.InitState(1);
			Screen.SetResolution(1024, 768, false);
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bunny-test-prefs-" + Environment.ProcessId + ".txt");
			File.Delete(PlayerPrefs.path);
			PlayerPrefs.Reload();
			foreach (string p in prefs)
			{
				string[] kv = p.Split('=');
				int i;
				if (int.TryParse(kv[1], out i)) PlayerPrefs.SetInt(kv[0], i);
				else if (kv[1].Contains(".")) PlayerPrefs.SetFloat(kv[0], float.Parse(kv[1], System.Globalization.CultureInfo.InvariantCulture));
				else PlayerPrefs.SetString(kv[0], kv[1]);
			}
			Player.Program.Start();
		}

		/// <summary>Runs player commands; returns what they printed.</summary>
		public static string Run(params string[] commands)
		{
			StringWriter w = new StringWriter();
			foreach (string c in commands) Player.Program.Execute(c, w);
			return w.ToString();
		}

		public static T Find<T>() where T : Component
		{
			foreach (GameObject go in Engine.Objects())
			{
				T c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public static GameObject Named(string name) { return Engine.Objects().Find(g => g.name == name && g.activeInHierarchy); }
	}
}
