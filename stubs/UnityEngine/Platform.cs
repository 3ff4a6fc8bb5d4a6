// Stand-in for the Unity engine's platform services (UnityEngine: Application, Screen, Input,
// PlayerPrefs, Resources, TextAsset, Texture, WWW, Debug): files beside the program stand for the
// player's data folder, and the start sets the input from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
		public static void Quit() { PlayerPrefs.Save(); Engine.quit = true; }
		/// <summary>
		/// Only prints the address, while Unity opens it in the system's default handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		static readonly int[,] modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
		/// <summary>
		/// A fixed list whatever the display, while Unity lists the monitor's supported modes.
		/// </summary>
		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] r = new Resolution[modes.GetLength(0)];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = modes[i, 0], height = modes[i, 1] };
				return r;
			}
		}
		/// <summary>The desktop's mode.</summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
		/// <summary>
		/// Only stores the values; Unity also switches the display mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseHeld;
		static float scroll;
		public static Vector3 mousePosition { get; private set; }

		/// <summary>Set by the start: the pointer and whether button 0 is held.</summary>
		public static void SetMouse(Vector2 position, bool buttonHeld) { mousePosition = position; mouseHeld = buttonHeld; }
		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
		/// <summary>Wheel notches for the next frame.</summary>
		public static void SetScroll(float notches) { scroll = notches * 0.1f; }

		internal static void Reset() { held.Clear(); prev.Clear(); down.Clear(); up.Clear(); mouseHeld = false; scroll = 0; mousePosition = Vector3.zero; }
		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in held) if (!prev.Contains(k)) down.Add(k);
			foreach (KeyCode k in prev) if (!held.Contains(k)) up.Add(k);
		}
		internal static void EndFrame() { prev = new HashSet<KeyCode>(held); scroll = 0; }

		/// <summary>
		/// Buttons other than 0 always read as up, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Every axis but the scroll wheel reads 0; Unity reads named axes from its input settings
		/// and throws for unknown names.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0f; }
		/// <summary>There is no touch screen: the start drives the mouse.</summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
	}

	/// <summary>Kept in a text file (one "kind key value" a line) whose path the start sets.</summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "prefs.txt");
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split(new[] { '\t' }, 3);
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i") values[p[1]] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") values[p[1]] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[p[1]] = v;
					}
				return values;
			}
		}

		/// <summary>Forgets what was read, so the next access reads the file at path again.</summary>
		public static void Reload() { values = null; }

		public static int GetInt(string key, int def = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static float GetFloat(string key, float def = 0f) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : def; }
		public static string GetString(string key, string def = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : def; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(p.Key).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

	public class Texture2D : Texture
	{
		public byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Stores the bytes undecoded and keeps width and height; Unity decodes PNG or JPG, resizes
		/// to the image, and returns false for bad data.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes; return bytes != null && bytes.Length > 0; }
	}

	public static class Resources
	{
		/// <summary>Reads Resources/PATH.* beside the program.</summary>
		public static Object Load(string path, Type type)
		{
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				byte[] bytes = File.ReadAllBytes(f);
				if (typeof(Texture).IsAssignableFrom(type))
				{
					Texture2D t = new Texture2D(0, 0);
					t.LoadImage(bytes);
					t.name = Path.GetFileName(path);
					return t;
				}
				// Other types get a TextAsset, while Unity returns null when the found asset is
				// not of the asked type.
				return new TextAsset { bytes = bytes, name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public class WWW
	{
		public byte[] bytes;
		public string error;
		public WWW(string url)
		{
			try
			{
				if (!url.StartsWith("file://")) throw new IOException("no network");
				bytes = File.ReadAllBytes(url.Substring("file://".Length));
			}
			catch (Exception e) { error = e.Message; bytes = new byte[0]; }
		}
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public void Dispose() { bytes = null; }
	}

	public static class Debug
	{
		/// <summary>Log lines go to standard error only when this is set (the start's switch).</summary>
		public static bool show;
		public static void Log(object message) { if (show) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (show) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.errors++; if (show) Console.Error.WriteLine("Error: " + message); }
	}
}
