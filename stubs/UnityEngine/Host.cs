// Stand-in for Unity's player loop, driven by the host (an API that is not Unity's): frames, lifecycle messages, coroutines, destroys, scenes, resources, input, reset.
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
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static List<string> Logs { get; } = new List<string>();
		public static List<(string name, bool additive)> LoadedScenes { get; } = new List<(string, bool)>();
		static string DefaultPersistent => Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
		static string DefaultStreaming => Path.Combine(Path.GetTempPath(), "unity-streaming");
		public static string PersistentDataPath { get; set; } = DefaultPersistent;
		public static string StreamingAssetsPath { get; set; } = DefaultStreaming;

		public static void Step(float dt = 1 / 30f)
		{
			Time.frameCount++;
			// deltaTime is dt times timeScale with no upper limit, unlike Unity, which caps it by
			// Time.maximumDeltaTime.
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			// realtimeSinceStartup moves only by dt per step, never with the wall clock as it does
			// in Unity.
			Time.realtimeSinceStartup += dt;
			Input.released = keys;
			keys = new HashSet<KeyCode>();
			foreach (var l in loads.ToArray()) Load(l);
			var all = objects.SelectMany(g => g.components).ToArray();
			foreach (var c in all) if (Live(c) && !c.started) { c.started = true; Message(c, "Start"); }
			Physics.Step();
			foreach (var c in all) if (Live(c) && c.started) Message(c, "Update");
			Resume(false);
			foreach (var c in all) if (Live(c) && c.started) Message(c, "LateUpdate");
			// OnGUI runs once per step here, while Unity calls it at least twice a frame (layout
			// and repaint) plus once per input event.
			foreach (var c in all) if (Live(c) && c.started) Message(c, "OnGUI");
			GUILayout.pressed.Clear();
			Resume(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.time <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
		}

		public static void Run(float seconds, float dt = 1 / 30f)
		{
			for (float t = 0f; t < seconds - 1e-5f; t += dt) Step(dt);
		}

		public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
		public static void RegisterResource(string path, Object asset)
		{
			var go = asset as GameObject ?? (asset as Component)?.gameObject;
			if (go != null && go.transform.parent == null && !go.asset) MakePrefab(go);
			resources.Add((path, asset));
		}
		public static GameObject NewPrefab(string name) => new GameObject(name) { asset = true };
		public static GameObject MakePrefab(GameObject go)
		{
			go.transform.parent = null;
			go.asset = true;
			SyncTree(go);
			return go;
		}

		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void PressGUIButton(string text) => GUILayout.pressed.Add(text);
		public static void SetTouchCount(int n) => Input.touchCount = n;
		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void SendApplicationQuit() => Broadcast("OnApplicationQuit", null);
		static void Broadcast(string message, object arg)
		{
			foreach (var c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray())
				if (!c.destroyed) Message(c, message, arg, arg != null);
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); resources.Clear(); scenes.Clear(); loads.Clear();
			keys.Clear(); Input.released.Clear(); GUILayout.pressed.Clear(); Input.touchCount = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f; Time.frameCount = 0; Time.timeScale = 1f;
			Application.loadedLevelName = "";
			PersistentDataPath = DefaultPersistent; StreamingAssetsPath = DefaultStreaming;
			PlayerPrefs.Forget();
			Logs.Clear(); LoadedScenes.Clear();
		}

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			LoadedScenes.Add((name, additive));
			var op = new AsyncOperation();
			loads.Add((name, additive, op));
			return op;
		}

		static void Load((string name, bool additive, AsyncOperation op) l)
		{
			loads.Remove(l);
			if (!scenes.TryGetValue(l.name, out var build)) Debug.LogError("Scene '" + l.name + "' is not part of this build (scenes are not written)");
			else
			{
				if (!l.additive)
				{
					foreach (var g in objects.ToArray()) if (g.transform.parent == null && !g.keep && !g.asset) DestroyNow(g);
					Application.loadedLevelName = l.name;
				}
				build();
			}
			l.op.progress = 1f;
			l.op.isDone = true;
		}

		static bool Live(Component c) => !c.destroyed && c.enableSent && c.gameObject.activeInHierarchy;

		static IEnumerable<GameObject> Subtree(GameObject g) => new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Subtree(t.gameObject)));

		internal static void SyncTree(GameObject root)
		{
			foreach (var g in Subtree(root).ToArray()) foreach (var c in g.components.ToArray()) Sync(c);
		}

		internal static void Sync(Component c)
		{
			if (c.destroyed || c.dying) return;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Message(c, "Awake");
				if (c.destroyed || c.dying) return;
				active = c.gameObject.activeInHierarchy;
			}
			bool want = active && (!(c is Behaviour b) || b.enabledField);
			if (want && !c.enableSent) { c.enableSent = true; Message(c, "OnEnable"); }
			else if (!want && c.enableSent) { c.enableSent = false; Message(c, "OnDisable"); }
			if (!active) Stop(c);
		}

		static void Stop(Component c) { foreach (var co in coroutines) if (co.owner == c) co.done = true; }

		internal static void DestroyNow(Object o)
		{
			if (!o || o.dying) return;
			o.dying = true;
			if (o is GameObject go)
			{
				var tree = Subtree(go).ToArray();
				foreach (var g in tree) g.dying = true;
				var comps = tree.SelectMany(g => g.components).ToArray();
				foreach (var c in comps) if (c.enableSent) { c.enableSent = false; Message(c, "OnDisable"); }
				foreach (var c in comps) { if (c.awoken) Message(c, "OnDestroy"); c.destroyed = true; Stop(c); }
				foreach (var g in tree) { g.destroyed = true; objects.Remove(g); }
				go.transform.parentField?.children.Remove(go.transform);
			}
			else if (o is Transform) { o.dying = false; Debug.LogError("Destroying the transform component is not allowed."); }
			else if (o is Component c)
			{
				if (c.enableSent) { c.enableSent = false; Message(c, "OnDisable"); }
				if (c.awoken) Message(c, "OnDestroy");
				c.destroyed = true;
				Stop(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
				found = (withArg ? ms.FirstOrDefault(m => m.GetParameters().Length == 1) : null) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			return methods[(type, name, withArg)] = found;
		}

		internal static bool Message(object target, string name, object arg = null, bool withArg = false)
		{
			var m = FindMethod(target.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			catch (Exception ex) { Debug.LogException(ex); }
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				co.done = true;
				foreach (var p in coroutines.ToArray()) if (p.waitFor == co && !p.done && p.yieldFrame < Time.frameCount) Advance(p);
				return;
			}
			var w = co.routine.Current;
			if (w is IEnumerator nested) w = StartCoroutine(co.owner, nested, null);
			co.waitFor = w;
			co.yieldFrame = Time.frameCount;
			co.resumeTime = w is WaitForSeconds s ? Time.time + s.seconds : 0f;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				var w = co.waitFor;
				bool ready = w is WaitForEndOfFrame ? endOfFrame : !endOfFrame && Time.frameCount > co.yieldFrame && w switch
				{
					WaitForSeconds _ => Time.time >= co.resumeTime - 1e-5f,
					Coroutine c => c.done,
					AsyncOperation a => a.isDone,
					WWW x => x.isDone,
					_ => true
				};
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
