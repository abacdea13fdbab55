// Stand-in for the Unity engine (UnityEngine): Host, the stand-in's player loop and its hooks for the start (player/) and tests:
// scene and prefab registration, deferred Awake while builders run, the frame step, messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		static string prefsPath = Path.Combine(Path.GetTempPath(), "game-prefs.json");
		public static string PrefsPath { get { return prefsPath; } set { prefsPath = value; PlayerPrefs.loaded = false; } }
		// Set by Application.Quit; the start ends its loop on it.
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> scene = new List<GameObject>();	// live scene objects in creation order
		internal static int deferDepth, assetDepth;
		static readonly List<Component> pending = new List<Component>();				// added while deferred, not yet awake
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Action> later = new List<Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> dying = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timed = new List<KeyValuePair<float, Object>>();
		static string pendingScene;
		static readonly List<AsyncOperation> loadOps = new List<AsyncOperation>();
		static bool stepping;

		internal class Invocation { public MonoBehaviour owner; public string name; public float at, rate; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

		// Every GameObject made inside build is a prefab asset: outside the scene, gets no messages.
		public static GameObject Prefab(Func<GameObject> build)
		{
			assetDepth++;
			try { return build(); }
			finally { assetDepth--; }
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (!prefabs.TryGetValue(path, out GameObject p) && prefabBuilders.TryGetValue(path, out Func<GameObject> build))
				prefabs[path] = p = Prefab(build);
			return p;
		}

		public static void Later(Action a) { later.Add(a); }
		public static void KeyDown(KeyCode k) { Input.next.Add(k); }

		public static IEnumerable<GameObject> Roots { get { return scene.Where(g => g.transform.par == null).ToList(); } }

		public static IEnumerable<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject g in scene)
				foreach (Component c in g.components)
					if (c is T t && !c.destroyed) list.Add(t);
			return list;
		}

		// One frame.
		public static void Step()
		{
			stepping = true;
			try
			{
				// What was destroyed since the last frame (by a touch, in an Awake while a scene loaded) is gone before this
				// frame starts anything, as Unity destroys at the end of the frame that asked.
				DestroyDying();
				Time.Advance();
				Input.down = Input.next;
				Input.next = new HashSet<KeyCode>();
				Action[] actions = later.ToArray();
				later.Clear();
				foreach (Action a in actions) Guard(a);
				StartNew();
				Phase("FixedUpdate");
				Phase("Update");
				foreach (Invocation i in invokes.ToArray())
				{
					if (i.owner.destroyed) invokes.Remove(i);
					else if (Time.time >= i.at && invokes.Contains(i))
					{
						if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
						Send(i.owner, i.name);
					}
				}
				Resume(false);
				Phase("LateUpdate");
				foreach (Animator a in Live<Animator>())
					if (a.live) a.Tick(Time.deltaTime);
				Guard(() => Physics2D.Step(Time.deltaTime));
				Resume(true);
				foreach (var t in timed.Where(t => t.Key <= Time.time).ToList())
				{
					timed.Remove(t);
					dying.Add(t.Value);
				}
				DestroyDying();
				if (pendingScene != null)
				{
					string name = pendingScene;
					pendingScene = null;
					Load(name);
				}
			}
			finally
			{
				Input.down.Clear();
				stepping = false;
			}
		}

		static void DestroyDying()
		{
			for (int n = 0; dying.Count > 0 && n < 10; n++)
			{
				Object[] now = dying.ToArray();
				dying.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
		}

		// The app goes to the background (true) or comes back (false): OnApplicationPause to every live behaviour.
		public static void ApplicationPause(bool paused)
		{
			foreach (Component c in Awoken())
				if (c.live && !c.destroyed) Send(c, "OnApplicationPause", paused);
		}

		// Destroys every object at once; clears pending work, time and input; reloads PlayerPrefs.
		public static void Reset()
		{
			foreach (GameObject g in Roots) Kill(g);
			scene.Clear();
			pending.Clear();
			later.Clear();
			coroutines.Clear();
			invokes.Clear();
			dying.Clear();
			timed.Clear();
			loadOps.Clear();
			pendingScene = null;
			deferDepth = assetDepth = 0;
			QuitRequested = false;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.next.Clear();
			Input.down.Clear();
			PlayerPrefs.loaded = false;
		}

		// Start for the components that haven't had it; UICamera also calls it before a touch, since Unity reads input
		// inside the frame, after Start.
		internal static void StartNew()
		{
			foreach (Component c in Awoken())
				if (!c.started && c.live) { c.started = true; Send(c, "Start"); }
		}

		static List<Component> Awoken()
		{
			var list = new List<Component>();
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					list.AddRange(g.components.Where(c => c.awoken && !(c is Transform)));
			return list;
		}

		static void Phase(string message)
		{
			foreach (Component c in Awoken())
				if (c.started && c.live && !c.destroyed) Send(c, message);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Scene loading: at the end of the frame inside Step (or a builder), at once outside it.
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (op != null) loadOps.Add(op);
			if (stepping || deferDepth > 0) pendingScene = name;
			else Load(name);
		}

		static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in Roots)
				if (!g.keep) Kill(g);
			Application.loadedLevelName = name;
			Time.levelStart = Time.time;
			Build(build);
			foreach (AsyncOperation op in loadOps) op.isDone = true;
			loadOps.Clear();
		}

		// Runs a builder with Awake/OnEnable held back; then wakes what it made, object by object in creation order.
		internal static void Build(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth > 0) return;
			while (pending.Count > 0)
			{
				List<Component> list = pending.OrderBy(c => c.go.id).ToList();
				pending.Clear();
				foreach (Component c in list)
					if (!c.destroyed && !c.awoken && c.go.activeInHierarchy) Wake(c);
			}
		}

		internal static Component Add(GameObject g, Type type, bool require)
		{
			if (require)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (r.m_Type0 != null && g.GetComponent(r.m_Type0) == null) Add(g, r.m_Type0, true);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (g.isAsset) return c;
			if (deferDepth > 0) pending.Add(c);
			else if (g.activeInHierarchy) Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			c.awoken = true;
			Send(c, "Awake");
			Enable(c);
		}

		static void Enable(Component c)
		{
			if (c.destroyed || c.live || c is Behaviour b && !b.en || !c.go.activeInHierarchy) return;
			c.live = true;
			Send(c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (!c.live) return;
			c.live = false;
			Send(c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || b.go.isAsset) return;
			if (b.en) Enable(b); else Disable(b);
		}

		// Runs a change to the tree under g (activation, parent) and sends Awake/OnEnable/OnDisable where activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject g, Action change)
		{
			var nodes = new List<GameObject>();
			Collect(g.transform, nodes);
			bool[] before = nodes.Select(n => n.activeInHierarchy).ToArray();
			change();
			if (g.isAsset) return;
			for (int i = 0; i < nodes.Count; i++)
			{
				GameObject n = nodes[i];
				if (n.destroyed || n.activeInHierarchy == before[i]) continue;
				foreach (Component c in n.components.ToArray())
				{
					if (c is Transform) continue;
					if (!before[i])
					{
						if (c.awoken) Enable(c);
						else if (deferDepth > 0) { if (!pending.Contains(c)) pending.Add(c); }
						else Wake(c);
					}
					else
					{
						Disable(c);
						if (c is MonoBehaviour m) StopRoutines(r => r.owner == m);
					}
				}
			}
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.go);
			foreach (Transform c in t.children) Collect(c, list);
		}

		internal static void Destroy(Object o, float delay)
		{
			if (o == null) return;
			if ((o as GameObject ?? (o as Component)?.go)?.isAsset == true) { Debug.LogError("Destroying assets is not permitted."); return; }
			if (delay > 0f) timed.Add(new KeyValuePair<float, Object>(Time.time + delay, o));
			else if (!dying.Contains(o)) dying.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g) Kill(g);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c) Kill(c, true);
			else o.destroyed = true;
		}

		// OnDisable for the tree, then OnDestroy; then it is gone.
		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			var nodes = new List<GameObject>();
			Collect(g.transform, nodes);
			foreach (GameObject n in nodes)
				foreach (Component c in n.components.ToArray()) Disable(c);
			foreach (GameObject n in nodes)
			{
				foreach (Component c in n.components.ToArray()) Kill(c, false);
				n.destroyed = true;
			}
			Transform t = g.transform;
			if (t.par != null) t.par.children.Remove(t);
			t.par = null;
			scene.RemoveAll(n => n.destroyed);
		}

		static void Kill(Component c, bool remove)
		{
			if (c.destroyed) return;
			Disable(c);
			if (c.awoken && !(c is Transform)) Send(c, "OnDestroy");
			c.destroyed = true;
			if (remove) c.go.components.Remove(c);
			if (c is MonoBehaviour m)
			{
				StopRoutines(r => r.owner == m);
				invokes.RemoveAll(i => i.owner == m);
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopRoutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines)
				if (which(c)) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			object w = c.routine.Current;
			if (w is IEnumerator nested) w = StartRoutine(c.owner, nested, null);
			if (w is WaitForSeconds s) c.until = Time.time + s.seconds;
			c.wait = w;
			c.frame = Time.frameCount;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if ((c.wait is WaitForEndOfFrame) == endOfFrame && Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return true;
				case WaitForSeconds _: return Time.time >= c.until && Time.frameCount > c.frame;
				case Coroutine nested: return nested.done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > c.frame;
			}
		}

		// Messages: instance methods by name (public or not, inherited too) with no parameter or one whose type takes the
		// argument; cached per type and argument type.
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		static MethodInfo Method(Type type, string name, object arg)
		{
			Type argType = arg?.GetType();
			if (methods.TryGetValue((type, name, argType), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1).ToArray();
				found = ms.FirstOrDefault(m => argType == null ? m.GetParameters().Length == 0
					: m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)) ?? ms.FirstOrDefault();
			}
			return methods[(type, name, argType)] = found;
		}

		// Calls the message on c; a method that returns IEnumerator starts as a coroutine. False when c has no such method.
		internal static bool Send(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name, arg);
			if (m == null) return false;
			if (Call(c, m, arg) is IEnumerator routine && c is MonoBehaviour mb) StartRoutine(mb, routine, null);
			return true;
		}

		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name, arg);
			return m == null ? null : Call(c, m, arg);
		}

		static object Call(Component c, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}
	}
}
