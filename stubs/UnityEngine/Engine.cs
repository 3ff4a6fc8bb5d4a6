// Stand-in for the Unity engine's player loop and scene loading (no Unity API of its own: the
// start registers its scene builders here and runs frames). Awake and OnEnable run in creation
// order once a scene is wholly built, Start before a component's first update, FixedUpdate every
// 0.02 s of game time, then Update, coroutines, LateUpdate, end-of-frame coroutines and the
// frame's destroys. A frame is 1/60 s of real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		const float FixedStep = 0.02f;

		public class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal object wait;
			internal int frame;
			internal float until;
		}

		static List<GameObject> scene = new List<GameObject>();
		static List<GameObject> pendingWake = new List<GameObject>();
		static List<Object> pendingDestroy = new List<Object>();
		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static int pendingLoad = -1;
		static float fixedAccum;
		internal static int frameCount;

		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;
		/// <summary>Exceptions thrown by the game's messages, caught and logged as Unity does.</summary>
		public static int errors;

		public static void AddScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name) return s.Key;
			throw new ArgumentException("Scene '" + name + "' is not in the build");
		}

		/// <summary>Drops every object, scene and queued load (between tests).</summary>
		public static void Reset()
		{
			scene.Clear(); pendingWake.Clear(); pendingDestroy.Clear(); scenes.Clear();
			building = false; pendingLoad = -1; fixedAccum = 0; quit = false; errors = 0; frameCount = 0;
			Time.timeScale = 1; Time.time = 0;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Input.Reset();
		}

		/// <summary>Holds a GameObject and its children outside the scene as a prefab: it gets no
		/// messages, is not drawn or hit, and Instantiate makes live copies of it.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.prefab = true;
				scene.Remove(t.gameObject);
				pendingWake.Remove(t.gameObject);
			}
			return go;
		}

		/// <summary>The live scene's objects, in creation order.</summary>
		public static List<GameObject> Objects() { return scene.FindAll(g => !g.destroyed); }

		internal static void Register(GameObject go)
		{
			scene.Add(go);
			if (building) pendingWake.Add(go);
		}

		static bool Live(GameObject go) { return !building && !go.prefab && !go.destroyed; }

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && Live(c.go) && c.go.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabledFlag && !b.enableSent && !b.IsDead && b.go.activeInHierarchy) { b.enableSent = true; Call(b, "OnEnable", null); }
		}

		static void Sleep(Behaviour b)
		{
			if (b.enableSent) { b.enableSent = false; Call(b, "OnDisable", null); }
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!Live(go)) return;
			Walk(go, nowActive, true);
		}

		static void Walk(GameObject go, bool nowActive, bool isRoot)
		{
			if (!isRoot && !go.activeSelfFlag) return;
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (nowActive) Wake(b);
				else
				{
					Sleep(b);
					MonoBehaviour mb = b as MonoBehaviour;
					if (mb != null) mb.routines.Clear();
				}
			}
			foreach (Transform ch in go.transform.children.ToArray()) Walk(ch.gameObject, nowActive, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!Live(b.go) || !b.awoken || !b.go.activeInHierarchy) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		static MethodInfo Method(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == name && c.GetParameters().Length <= 1 && (m == null || c.GetParameters().Length == 0)) m = c;
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a component, as SendMessage and the player loop do; the
		/// argument is passed when the method takes one; nothing happens when there is no such method.</summary>
		internal static void Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object r = m.Invoke(c, ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (r is IEnumerator && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				errors++;
				Console.Error.WriteLine("Exception in " + c.GetType().Name + "." + name + " on " + c.go.name + ": " + e.InnerException);
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator body)
		{
			Routine r = new Routine { owner = mb, body = body };
			mb.routines.Add(r);
			Step(r);
			// The returned handle is not tied to the routine, so yielding it falls into the
			// plain-yield case in Frame and waits one frame, whereas Unity waits until the started
			// coroutine finishes.
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e)
			{
				errors++;
				Console.Error.WriteLine("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { r.owner.routines.Remove(r); return; }
			r.wait = r.body.Current;
			r.frame = frameCount;
			WaitForSeconds ws = r.wait as WaitForSeconds;
			if (ws != null) r.until = Time.time + ws.seconds;
		}

		static void ResumeRoutines(Func<Routine, bool> ready)
		{
			List<MonoBehaviour> due = new List<MonoBehaviour>();
			foreach (GameObject go in scene)
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.routines.Count > 0) due.Add(mb);
				}
			foreach (MonoBehaviour mb in due)
			{
				if (mb.IsDead || !mb.go.activeInHierarchy) continue;
				foreach (Routine r in mb.routines.ToArray())
					if (mb.routines.Contains(r) && ready(r)) Step(r);
			}
		}

		static void Broadcast(string name, bool needsStart)
		{
			List<Behaviour> due = new List<Behaviour>();
			foreach (GameObject go in scene)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					Behaviour b = c as Behaviour;
					if (b != null && Method(b.GetType(), name) != null) due.Add(b);
				}
			}
			foreach (Behaviour b in due)
			{
				if (b.IsDead || !b.enabledFlag || !b.awoken || (needsStart && !b.started) || !b.go.activeInHierarchy) continue;
				Call(b, name, null);
			}
		}

		static void RunStarts()
		{
			foreach (GameObject go in scene.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.started || b.IsDead || !b.enabledFlag || !b.awoken || !go.activeInHierarchy) continue;
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			frameCount++;
			Input.BeginFrame();
			Time.unscaledDeltaTime = FrameTime;
			float dt = FrameTime * Time.timeScale;
			RunStarts();
			fixedAccum += dt;
			while (fixedAccum >= FixedStep - 1e-6f)
			{
				fixedAccum -= FixedStep;
				Time.deltaTime = FixedStep;
				Broadcast("FixedUpdate", true);
				ResumeRoutines(r => r.wait is WaitForFixedUpdate);
			}
			Time.deltaTime = dt;
			Time.time += dt;
			RunStarts();
			Broadcast("Update", true);
			ResumeRoutines(r => r.frame < frameCount && (r.wait is WaitForSeconds ? Time.time >= r.until - 1e-5f
				: !(r.wait is WaitForFixedUpdate || r.wait is WaitForEndOfFrame)));
			Broadcast("LateUpdate", true);
			ResumeRoutines(r => r.wait is WaitForEndOfFrame);
			FlushDestroys();
			Input.EndFrame();
			if (pendingLoad >= 0)
			{
				int i = pendingLoad;
				pendingLoad = -1;
				Load(i);
			}
		}

		/// <summary>Runs frames for a span of real time.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0 && !quit; n--) Frame();
		}

		internal static void RequestLoad(int index)
		{
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not in the build");
			pendingLoad = index;
		}

		/// <summary>Replaces the scene now: all but DontDestroyOnLoad objects go, the builder
		/// makes the new one, then its objects wake in creation order.</summary>
		public static void Load(int index)
		{
			foreach (GameObject go in scene.ToArray())
				if (!go.transform.root.gameObject.keep) Kill(go);
			scene.RemoveAll(g => g.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			List<GameObject> wake = new List<GameObject>(pendingWake);
			pendingWake.Clear();
			WakeAll(wake);
		}

		// Awake and OnEnable for the active objects among these, in order.
		static void WakeAll(List<GameObject> objects)
		{
			foreach (GameObject go in objects)
			{
				if (go.prefab || go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && go.activeInHierarchy) Wake(b);
				}
			}
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components)
			{
				Behaviour b = c as Behaviour;
				if (b != null && !go.prefab)
				{
					Sleep(b);
					if (b.awoken) Call(b, "OnDestroy", null);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform ch in go.transform.children.ToArray()) Kill(ch.gameObject);
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void FlushDestroys()
		{
			List<Object> list = new List<Object>(pendingDestroy);
			pendingDestroy.Clear();
			foreach (Object o in list)
			{
				GameObject go = o as GameObject;
				Component c = o as Component;
				if (go != null)
				{
					Kill(go);
					if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				}
				else if (c != null && !(c is Transform))
				{
					Behaviour b = c as Behaviour;
					if (b != null) Sleep(b);
					c.destroyed = true;
					c.go.components.Remove(c);
				}
				else if (o != null) o.destroyed = true;
			}
			scene.RemoveAll(g => g.destroyed);
		}

		// Instantiate: copies the hierarchy with its components; serialized fields (public or
		// [SerializeField] in the game's classes, all but [NonSerialized] in the stand-ins) are
		// copied, and references into the original hierarchy point at the clone's counterparts.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			if (!building) WakeAll(made);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.parentT = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children) CloneTree(ch.gameObject, t, map, made);
			return go;
		}

		static bool IsStandIn(Type t)
		{
			return t.Namespace == "UnityEngine" || t.Name.StartsWith("tk2d") || t.Name == "SteamManager";
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					if (!IsStandIn(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object n;
				return map.TryGetValue(o, out n) ? n : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array c = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) c.SetValue(MapValue(a.GetValue(i), map), i);
				return c;
			}
			if (v is ICloneable && IsStandIn(v.GetType())) return ((ICloneable)v).Clone();
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(MapValue(e, map));
				return l;
			}
			return v;
		}
	}

	public static class Time
	{
		/// <summary>
		/// These are plain fields that Engine writes each frame. In Unity, timeScale is settable
		/// but deltaTime, unscaledDeltaTime and time are read-only properties. unscaledDeltaTime
		/// here is always FrameTime rather than measured real time.
		/// </summary>
		public static float timeScale = 1f;
		public static float deltaTime = Engine.FrameTime;
		public static float unscaledDeltaTime = Engine.FrameTime;
		public static float time;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
