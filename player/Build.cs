using UnityEngine;

namespace Player
{
	/// <summary>
	/// What the editor's scene and prefab files would hold, made in code: objects, placeholder
	/// sprites, clips and sounds, buttons, and the parts every scene has.
	/// </summary>
	public static class Build
	{
		/// <summary>A new object under parent (or at the root) at a local position.</summary>
		public static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static GameObject Inactive(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		/// <summary>A tk2dSprite (with its Renderer) showing a placeholder image.</summary>
		public static tk2dSprite Sprite(GameObject go, string spriteName)
		{
			tk2dSprite s = go.AddComponent<tk2dSprite>();
			s.SetSprite(spriteName);
			return s;
		}

		public static tk2dSpriteAnimationClip Clip(string name, int frames, float fps = 20, bool loop = true)
		{
			return new tk2dSpriteAnimationClip(name, frames, fps, loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once);
		}

		/// <summary>A sprite animator holding the clips; a default clip plays automatically.</summary>
		public static tk2dSpriteAnimator Animator(GameObject go, tk2dSpriteAnimationClip defaultClip, params tk2dSpriteAnimationClip[] clips)
		{
			if (go.GetComponent<tk2dSprite>() == null) Sprite(go, defaultClip != null ? defaultClip.name + "_0" : go.name);
			tk2dSpriteAnimator a = go.AddComponent<tk2dSpriteAnimator>();
			tk2dSpriteAnimationClip[] all = clips;
			if (defaultClip != null)
			{
				all = new tk2dSpriteAnimationClip[clips.Length + 1];
				all[0] = defaultClip;
				clips.CopyTo(all, 1);
				a.DefaultClip = defaultClip;
				a.playAutomatically = true;
			}
			a.Library = new tk2dSpriteAnimation { clips = all };
			return a;
		}

		/// <summary>A HudNumber on go with digit sprites num1, num10, ... laid out leftwards.</summary>
		public static HudNumber Digits(GameObject go, int count, float step, float x = 0, float y = 0)
		{
			for (int i = 0, k = 1; i < count; i++, k *= 10) Sprite(Make("num" + k, go, x - i * step, y), "number_0");
			return go.AddComponent<HudNumber>();
		}

		public static TextMesh Text(GameObject parent, string name, string text, float x = 0, float y = 0)
		{
			TextMesh t = Make(name, parent, x, y).AddComponent<TextMesh>();
			t.text = text;
			return t;
		}

		public static AudioClip Sound(string name, float length = 0) { return new AudioClip(name, length); }

		public static AudioSource Audio(GameObject go, AudioClip clip = null)
		{
			AudioSource a = go.AddComponent<AudioSource>();
			a.clip = clip;
			return a;
		}

		public static AnimationClip AnimClip(string name, float length, WrapMode mode = WrapMode.Once)
		{
			return new AnimationClip { name = name, length = length, wrapMode = mode };
		}

		/// <summary>A legacy Animation holding the clips (the first is the default).</summary>
		public static Animation Animation(GameObject go, params AnimationClip[] clips)
		{
			Animation a = go.AddComponent<Animation>();
			a.playAutomatically = false;
			foreach (AnimationClip c in clips) a.AddClip(c, c.name);
			return a;
		}

		public static BoxCollider Collider(GameObject go, float w, float h)
		{
			BoxCollider c = go.AddComponent<BoxCollider>();
			c.size = new Vector3(w, h, 1);
			return c;
		}

		/// <summary>A MenuButton with a sprite and a box collider the camera's ray can hit,
		/// sending function(parameter) to target when released.</summary>
		public static MenuButton Button(GameObject parent, string name, GameObject target, string function, string parameter = "",
			float x = 0, float y = 0, float w = 100, float h = 50, bool back = false)
		{
			GameObject go = Make(name, parent, x, y);
			Sprite(go, "btn_" + name);
			Collider(go, w, h);
			MenuButton b = go.AddComponent<MenuButton>();
			b.messageObject = target;
			b.messageFunction = function;
			b.messageParameter = parameter;
			b.messageObjects = new GameObject[0];
			b.activate_when_release = true;
			b.back_button = back;
			b.snd_push = Sound("snd_push");
			return b;
		}

		public static GameObject Prefab(GameObject go) { return Engine.MakePrefab(go); }

		/// <summary>The settings singleton with its sound source and the switched-off Steam manager.</summary>
		public static BunnyMania2 Settings()
		{
			GameObject go = Make("BunnyMania2");
			go.AddComponent<AudioSource>();
			go.AddComponent<SteamManager>();
			go.AddComponent<BunnySteamManager>();
			return go.AddComponent<BunnyMania2>();
		}

		/// <summary>The main camera: orthographic, one world unit a pixel at 1024×768, with Control.</summary>
		public static Camera MainCamera(Camera gui, float x = 0, float y = 0, float size = 384)
		{
			GameObject go = Make("Main Camera", null, x, y, -100);
			go.tag = "MainCamera";
			Camera cam = go.AddComponent<Camera>();
			cam.orthographicSize = size;
			Control c = go.AddComponent<Control>();
			c.iGUICam = gui;
			return cam;
		}

		public static TextManager Texts(params GameObject[] roots)
		{
			TextManager tm = Make("TextManager").AddComponent<TextManager>();
			tm.Autoinit = new Transform[roots.Length];
			for (int i = 0; i < roots.Length; i++) tm.Autoinit[i] = roots[i].transform;
			return tm;
		}

		public static SoundManager Music(AudioClip music)
		{
			GameObject go = Make("SoundManager");
			Audio(go, music).loop = true;
			return go.AddComponent<SoundManager>();
		}
	}
}
