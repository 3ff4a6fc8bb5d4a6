/*
 * Runs a headless player: it parses options, registers the six scenes, loads the menu, then passes
 * each input line to Execute until input ends or a quit command sets Engine.quit. Execute turns
 * text commands into simulated mouse, key and scroll input followed by engine frames. screen
 * prints what each active camera shows, as described by Describe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The start: registers the scenes, loads the menu and runs frames on commands read one a line
	/// from standard input or a file. Usage: player [FILE] [--log] [--prefs PATH]; the prefs file
	/// may also be named by BUNNY_PREFS.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string file = null;
			for (int i = 0; i < args.Length; i++)
			{
				// Arguments are read left to right; any argument that is not an option becomes the
				// file, so a later one replaces an earlier one.
				if (args[i] == "--log") Debug.show = true;
				else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.path = args[++i];
				else file = args[i];
			}
			string env = Environment.GetEnvironmentVariable("BUNNY_PREFS");
			// The environment variable applies only when --prefs appears nowhere in the arguments,
			// so the command line wins.
			if (!string.IsNullOrEmpty(env) && Array.IndexOf(args, "--prefs") < 0) PlayerPrefs.path = env;
			Start();
			TextReader input = file != null ? File.OpenText(file) : Console.In;
			string line;
			// Engine.quit is checked before each read, so no line after quit runs.
			while (!Engine.quit && (line = input.ReadLine()) != null)
				Execute(line, Console.Out);
			return 0;
		}

		/// <summary>Registers the scenes by build index and loads the first.</summary>
		public static void Start()
		{
			Engine.AddScene(0, "menu", MenuScene.Build);
			for (int w = 1; w <= 4; w++)
			{
				int world = w;
				// world copies the loop variable so each lambda builds its own world rather than
				// the value w ends with.
				Engine.AddScene(w, "world" + w, () => WorldScene.Build(world));
			}
			Engine.AddScene(5, "congrat", CongratScene.Build);
			Engine.Load(0);
		}

		/// <summary>Runs one command; a bad line is reported and skipped.</summary>
		public static void Execute(string line, TextWriter output)
		{
			// Splitting on a null separator array splits on whitespace, and empty entries are
			// dropped, so repeated spaces or tabs add no arguments.
			string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0 || p[0].StartsWith("#")) return;
			try
			{
				// Commands match on name plus argument count, e.g. "tap 10 20" becomes "tap/2", so
				// a wrong count falls to default.
				switch (p[0] + "/" + (p.Length - 1))
				{
					case "wait/1": Engine.Run(Num(p[1])); break;
					// A tap holds the button for 0.05 seconds of run time, then releases at the
					// same point and runs one more frame so the release is seen.
					case "tap/2":
						Input.SetMouse(new Vector2(Num(p[1]), Num(p[2])), true);
						Engine.Run(0.05f);
						Input.SetMouse(new Vector2(Num(p[1]), Num(p[2])), false);
						Engine.Frame();
						break;
					case "down/2":
					case "move/2": Input.SetMouse(new Vector2(Num(p[1]), Num(p[2])), true); Engine.Frame(); break;
					// Releases at the last position the mouse was set to.
					case "up/0": Input.SetMouse(Input.mousePosition, false); Engine.Frame(); break;
					case "key/1":
						// Only escape is accepted; any other key is reported as a bad command.
						if (p[1] != "escape") goto default;
						Input.SetKey(KeyCode.Escape, true);
						Engine.Frame();
						Input.SetKey(KeyCode.Escape, false);
						Engine.Frame();
						break;
					case "scroll/1": Input.SetScroll(Num(p[1])); Engine.Frame(); break;
					case "screen/0": Screen(output); break;
					case "quit/0": Engine.quit = true; break;
					default: output.WriteLine("bad command: " + line.Trim()); break;
				}
			}
			catch (FormatException)
			{
				output.WriteLine("bad command: " + line.Trim());
			}
		}

		/// <summary>
		/// Invariant culture makes "0.5" parse the same on every locale.
		/// </summary>
		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Prints what the renderer would draw: each camera's visible sprites and texts
		/// with their screen positions, top of the screen first.</summary>
		static void Screen(TextWriter output)
		{
			output.WriteLine("scene " + Application.loadedLevelName + " (time x" + Time.timeScale + ")");
			List<Camera> cams = new List<Camera>();
			foreach (GameObject go in Engine.Objects())
				foreach (Camera c in go.GetComponents<Camera>())
					if (c.isActiveAndEnabled) cams.Add(c);
			// Cameras print in ascending depth order.
			cams.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach (Camera cam in cams)
			{
				List<KeyValuePair<Vector3, string>> shown = new List<KeyValuePair<Vector3, string>>();
				foreach (GameObject go in Engine.Objects())
				{
					Renderer r = go.GetComponent<Renderer>();
					Vector3 scale = go.transform.lossyScale;
					// Skips objects with no renderer, objects not visible, and objects whose x·y
					// scale is near zero, such as a menu faded to scale 0.
					if (r == null || !r.isVisible || Mathf.Abs(scale.x * scale.y) < 1e-6f) continue;
					string what = Describe(go);
					if (what == null) continue;
					Vector3 s = cam.WorldToScreenPoint(go.transform.position);
					// Points outside the screen rectangle or behind the camera (negative z) are
					// left out.
					if (s.x < 0 || s.x > UnityEngine.Screen.width || s.y < 0 || s.y > UnityEngine.Screen.height || s.z < 0) continue;
					shown.Add(new KeyValuePair<Vector3, string>(s, what));
				}
				// Higher y prints first, so the top of the screen comes first; ties go left to
				// right.
				shown.Sort((a, b) => a.Key.y != b.Key.y ? b.Key.y.CompareTo(a.Key.y) : a.Key.x.CompareTo(b.Key.x));
				output.WriteLine("camera " + cam.name + ":");
				foreach (KeyValuePair<Vector3, string> e in shown)
					output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,5:0} {1,4:0}  {2}", e.Key.x, e.Key.y, e.Value));
			}
		}

		static string Describe(GameObject go)
		{
			TextMesh t = go.GetComponent<TextMesh>();
			// A TextMesh takes precedence over a sprite on the same object; empty text or alpha at
			// or below 0.05 counts as hidden, and newlines print as " / ".
			if (t != null) return t.text.Length > 0 && t.color.a > 0.05f ? "text \"" + t.text.Replace("\n", " / ") + "\"" : null;
			tk2dSprite s = go.GetComponent<tk2dSprite>();
			if (s != null) return s.color.a > 0.05f ? "sprite " + s.CurrentSpriteName + " (" + go.name + ")" : null;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			// There is no alpha check for a SpriteRenderer; only a missing sprite hides it.
			if (sr != null && sr.sprite != null) return "sprite " + sr.sprite.name + " (" + go.name + ")";
			return null;
		}
	}
}
