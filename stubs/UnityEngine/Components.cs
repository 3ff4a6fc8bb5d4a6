// Stand-in for the Unity engine's built-in components and assets (UnityEngine: Camera, Physics,
// Collider, Renderer, TextMesh, AudioSource, Animation, ParticleSystem, clips, sprites,
// materials). Nothing is drawn or heard: each keeps the plain state the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Always maps as an orthographic camera looking along +z, ignoring the orthographic flag
		/// and the camera's rotation; Unity uses the camera's real projection and transform.
		/// Example: on an 800x600 screen with size 5 and the camera at the origin, pixel (800, 300)
		/// gives x = 1 * 5 * 1.333 = 6.67 and y = 0.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
				c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
				((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
		}
		/// <summary>
		/// The ray always points along +z from the mapped point, whereas Unity's ray follows the
		/// camera's facing.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box collider of an active scene object on the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			// Only box colliders are tested and no layer is skipped, unlike Unity, which tests
			// every collider shape and by default ignores the Ignore Raycast layer.
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (BoxCollider c in go.GetComponents<BoxCollider>())
				{
					float d;
					if (!c.enabled || !c.Hit(ray, out d) || d > maxDistance || d >= hit.distance) continue;
					hit = new RaycastHit { distance = d, point = ray.origin + ray.direction * d, collider = c };
				}
			}
			return hit.collider != null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		// Slab test against the world-aligned box; a ray that starts inside does not hit.
		internal bool Hit(Ray r, out float dist)
		{
			Bounds b = bounds;
			float tmin = 0, tmax = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
			dist = 0;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				if (o[i] < mn[i] || o[i] > mx[i]) inside = false;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return !inside;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 1f;
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		internal override void OnAdded() { if (go.GetComponent<Renderer>() == null) go.AddComponentInternal(typeof(MeshRenderer)); }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length = 0) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		/// <summary>The last clip PlayOneShot was given (there is no sound to hear).</summary>
		public AudioClip lastOneShot;
		bool playing;
		float elapsed;

		public bool isPlaying { get { return playing && clip != null && (loop || elapsed < clip.length); } }
		public void Play() { playing = true; elapsed = 0; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		/// <summary>
		/// volumeScale is ignored here; Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
		void Update() { if (playing) elapsed += Time.unscaledDeltaTime; }
	}

	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationCurve
	{
		public float[] times, values;
		/// <summary>A straight line from (t0, v0) to (t1, v1), held beyond its ends.</summary>
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve { times = new[] { t0, t1 }, values = new[] { v0, v1 } }; }
		public float Evaluate(float t)
		{
			if (t <= times[0]) return values[0];
			for (int i = 1; i < times.Length; i++)
				if (t <= times[i]) return values[i - 1] + (values[i] - values[i - 1]) * (t - times[i - 1]) / (times[i] - times[i - 1]);
			return values[values.Length - 1];
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Once;
		internal List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>> curves = new List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>>();

		/// <summary>Animates a Transform's localScale.x, .y or .z at a path below the animated object.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// The type argument is ignored, and Apply acts only on the three localScale names,
			// whereas Unity's legacy SetCurve animates any property of the given component type.
			curves.Add(new KeyValuePair<string, KeyValuePair<string, AnimationCurve>>(relativePath, new KeyValuePair<string, AnimationCurve>(propertyName, curve)));
		}

		internal void Apply(Transform root, float time)
		{
			foreach (KeyValuePair<string, KeyValuePair<string, AnimationCurve>> c in curves)
			{
				Transform t = c.Key.Length == 0 ? root : root.Find(c.Key);
				if (t == null) continue;
				float v = c.Value.Value.Evaluate(time);
				Vector3 s = t.localScale;
				if (c.Value.Key == "localScale.x") s.x = v;
				else if (c.Value.Key == "localScale.y") s.y = v;
				else if (c.Value.Key == "localScale.z") s.z = v;
				t.localScale = s;
			}
		}
	}

	public class AnimationState : ICloneable
	{
		public object Clone() { return MemberwiseClone(); }
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 1f; }
			set { time = value * length; }
		}
	}

	/// <summary>Legacy animation: clips by name, each with a time that advances while it plays.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode });
			if (clip == null) clip = c;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState st = states.Find(s => s.name == name);
				if (st == null && clip != null && clip.name == name) { AddClip(clip, name); st = states.Find(s => s.name == name); }
				return st;
			}
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) { Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in states)
				if (s != st && s.enabled) { s.enabled = false; s.time = 0; }
			st.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0; }
		}
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

		/// <summary>Applies the playing clips' curves at their current times.</summary>
		public void Sample()
		{
			foreach (AnimationState s in states)
				if (s.enabled) s.clip.Apply(transform, s.time);
		}

		void Start() { if (playAutomatically && clip != null) Play(); }

		void Update()
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time < s.length || s.speed <= 0) { s.clip.Apply(transform, s.time); continue; }
				if (s.wrapMode == WrapMode.Loop)
				{
					s.time = s.length > 0 ? s.time % s.length : 0;
					s.clip.Apply(transform, s.time);
				}
				else { s.clip.Apply(transform, s.length); s.enabled = false; s.time = 0; }
			}
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Clear does nothing here, while Unity removes the system's live particles.
		/// </summary>
		public void Clear() { }
	}
}
