// Stand-in for Unity's player loop, Time, Application, Screen and PlayerPrefs. EngineHost is the host-only API the
// start program uses to hold the scene table and run fixed frames of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Advances by a fixed FrameTime on each Frame call, not with the wall clock as in Unity,
		/// so it runs only as fast as the host calls Frame.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always reports WindowsWebPlayer. Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsWebPlayer; } }
		public static string absoluteURL { get { return EngineHost.AbsoluteURL; } }
		public static string dataPath { get { return EngineHost.AbsoluteURL.Substring(0, EngineHost.AbsoluteURL.LastIndexOf('/')); } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static void LoadLevel(int index) { EngineHost.pendingLevel = EngineHost.scenes[index].Key; }
		public static void LoadLevel(string name) {
			if (EngineHost.SceneIndex(name) < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else EngineHost.pendingLevel = name;
		}
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < EngineHost.scenes.Count; }
		public static bool CanStreamedLevelBeLoaded(string name) { return EngineHost.SceneIndex(name) >= 0; }
		/// <summary>
		/// Gives 1 at once for any listed scene and 0 for any other. Unity's web player reports how
		/// much of the level has streamed so far.
		/// </summary>
		public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1f : 0f; }
		public static void ExternalCall(string function, params object[] args) { EngineHost.ExternalCall?.Invoke(function, args); }
		public static void ExternalEval(string script) { EngineHost.ExternalEval?.Invoke(script); }
	}

	public static class Screen {
		public static int width { get; internal set; } = 950;
		public static int height { get; internal set; } = 500;
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		/// <summary>
		/// A fixed list of three sizes. Unity returns the modes the display actually supports.
		/// </summary>
		public static Resolution[] resolutions {
			get { return new[] { new Resolution { width = 950, height = 500 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } }; }
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	/// <summary>Kept in the host's PrefsFile (JSON, key to string): read at start, written when a value is set.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
		public static string GetString(string key, string def) { return prefs.TryGetValue(key, out string v) ? v : def; }
		public static void SetString(string key, string v) {
			prefs[key] = v;
			if (EngineHost.PrefsFile == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile)));
			// Rewrites the whole file on every set. Unity keeps values in memory until
			// PlayerPrefs.Save is called or the player quits.
			File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(prefs));
		}
		internal static void Read(string file) {
			if (file == null || !File.Exists(file) || new FileInfo(file).Length == 0) return;
			foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))) prefs[kv.Key] = kv.Value;
		}
	}

	/// <summary>The host's side of the stand-in engine: scene table, frame loop, page calls and logging.</summary>
	public static class EngineHost {
		public static float FrameTime = 1f / 30f;
		public static Action<string> Log = Console.WriteLine;
		public static Func<string, Object> BundleResolver;
		public static Action<string, object[]> ExternalCall;
		public static Action<string> ExternalEval;
		public static string AbsoluteURL = "http://127.0.0.1/index.html";
		public static string DataPath = "data";
		// The PlayerPrefs file; null keeps them in memory only.
		public static string PrefsFile;
		public static readonly List<Exception> Errors = new List<Exception>();
		public static string CurrentScene { get { return Application.loadedLevelName; } }

		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Component> pendingAwake = new List<Component>();
		internal static int suspendAwake;
		internal static string pendingLevel;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		public static void Start() {
			PlayerPrefs.Read(PrefsFile);
			LoadNow(scenes[0].Key);
		}

		/// <summary>Builds objects with Awake held back until the whole build is done, as a scene or prefab loads.</summary>
		public static T Build<T>(Func<T> build) {
			suspendAwake++;
			T result;
			try { result = build(); } finally { suspendAwake--; }
			AwakePending();
			return result;
		}
		/// <summary>Takes a built hierarchy out of the scene: it becomes an asset that only Instantiate brings to life.</summary>
		public static GameObject MakePrefab(GameObject root) {
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.isPrefab = true;
				sceneObjects.Remove(t.gameObject);
				pendingAwake.RemoveAll(c => c.gameObject == t.gameObject);
			}
			return root;
		}

		public static void Frame() {
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += FrameTime;
			WWW.WaitForDownloads();
			Input.BeginFrame();
			AwakePending();
			foreach (MonoBehaviour b in Live()) {
				if (b.started || !IsLive(b)) continue;
				b.started = true;
				MethodInfo m = FindMethod(b.GetType(), "Start", 0);
				if (m == null) continue;
				if (Invoke(b, m, null) is IEnumerator e) StartRoutine(b, e, "Start");
			}
			Call("Update");
			RunRoutines(false);
			// Physics steps once per frame, after Update and the first coroutine pass, and no
			// FixedUpdate message is ever sent. Unity runs FixedUpdate and physics at a fixed
			// rate, before Update.
			Physics.Step();
			Call("LateUpdate");
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed && (!(c is Behaviour b) || b.enabledField)) c.EngineTick();
			}
			GUI.RunFrame(CallOnGUI);
			RunRoutines(true);
			foreach (var d in destroyQueue.ToArray()) {
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
		}

		static void LoadNow(string name) {
			foreach (GameObject go in sceneObjects.ToArray()) if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneIndex(name);
			Time.timeSinceLevelLoad = 0;
			Log("[player] loading scene " + name);
			// No OnLevelWasLoaded message follows the build. Unity sends that message to scripts
			// after a level loads.
			Build<object>(() => { scenes[SceneIndex(name)].Value(); return null; });
		}

		static List<MonoBehaviour> Live() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour b && IsLive(b)) list.Add(b);
			}
			return list;
		}
		static void Call(string message) {
			foreach (MonoBehaviour b in Live()) {
				MethodInfo m = FindMethod(b.GetType(), message, 0);
				if (m != null && IsLive(b)) Invoke(b, m, null);
			}
		}
		static void CallOnGUI() {
			EventType type = Event.current.type;
			bool input = type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.KeyDown || type == EventType.KeyUp;
			// Drawn back to front (higher depth first); input goes to the front-most first.
			foreach (MonoBehaviour b in input ? Live().OrderBy(x => x.guiDepth) : Live().OrderByDescending(x => x.guiDepth)) {
				MethodInfo m = FindMethod(b.GetType(), "OnGUI", 0);
				// As Unity, a behaviour enabled during the frame draws once it has started.
				if (m == null || !IsLive(b) || !b.started) continue;
				GUI.ResetState();
				Invoke(b, m, null);
				b.guiDepth = GUI.depth;
			}
		}

		internal static bool IsLive(Behaviour b) {
			return !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy && !b.gameObject.isPrefab && (!(b is MonoBehaviour m) || m.awoken);
		}
		internal static void LiveChanged(Behaviour b, bool was) {
			bool now = IsLive(b);
			if (was != now) Message(b, now ? "OnEnable" : "OnDisable");
		}
		internal static List<Behaviour> ActiveBehaviours(GameObject go) {
			return go.GetComponentsInChildren<Behaviour>(true).Where(IsLive).ToList();
		}
		internal static void ActivityChanged(GameObject go, List<Behaviour> before) {
			AwakePending();
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true)) {
				bool now = IsLive(b), was = before.Contains(b);
				if (was == now) continue;
				Message(b, now ? "OnEnable" : "OnDisable");
				if (!now && b is MonoBehaviour mb) StopRoutines(mb, null);
			}
		}

		internal static void AwakePending() {
			if (suspendAwake > 0) return;
			while (true) {
				Component c = pendingAwake.FirstOrDefault(x => x.destroyed || x.gameObject.activeInHierarchy);
				if (c == null) return;
				pendingAwake.Remove(c);
				if (c.destroyed || !(c is MonoBehaviour b)) continue;
				b.awoken = true;
				Message(b, "Awake");
				if (IsLive(b)) Message(b, "OnEnable");
			}
		}

		static void Message(Component c, string name) {
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m != null) Invoke(c, m, null);
		}

		internal static MethodInfo FindMethod(Type type, string name, int args) {
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && (zero == null || one == null); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethod) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
			}
			return methods[key] = args == 0 ? zero : args == 1 ? one ?? zero : zero ?? one;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Errors.Add(e.InnerException);
				Log("Exception: " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name) {
			var r = new Routine { owner = owner, name = name };
			r.handle.routine = r;
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r.handle;
		}
		internal static void StopRoutines(MonoBehaviour owner, string name) {
			foreach (Routine r in routines.ToArray()) {
				if (r.owner != owner || (name != null && r.name != name)) continue;
				r.done = true;
				routines.Remove(r);
			}
		}

		static void Step(Routine r) {
			while (!r.done) {
				IEnumerator top = r.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Errors.Add(e);
					Log("Exception: " + e);
					moved = false;
					r.stack.Clear();
					r.stack.Push(top);
				}
				if (!moved) {
					r.stack.Pop();
					if (r.stack.Count > 0) continue;
					Finish(r);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = y;
				r.frame = Time.frameCount;
				if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
				if (y is Coroutine c && c.routine != null && !c.routine.done) c.routine.waiters.Add(r);
				return;
			}
		}
		static void Finish(Routine r) {
			r.done = true;
			routines.Remove(r);
			foreach (Routine w in r.waiters) if (!w.done && Alive(w)) Step(w);
		}
		static bool Alive(Routine r) { return !r.owner.destroyed && r.owner.gameObject.activeInHierarchy; }

		static void RunRoutines(bool endOfFrame) {
			foreach (Routine r in routines.ToArray()) {
				if (r.done) continue;
				if (!Alive(r)) { if (r.owner.destroyed) StopRoutines(r.owner, null); continue; }
				object y = r.wait;
				bool ready;
				if (y is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (y is WaitForSeconds) ready = Time.time >= r.until && Time.frameCount > r.frame;
				else if (y is Coroutine c) ready = c.routine == null || c.routine.done;
				else if (y is WWW www) ready = www.isDone;
				else ready = Time.frameCount > r.frame;
				if (ready) Step(r);
			}
		}

		internal static void QueueDestroy(Object o, float when) { destroyQueue.Add(new KeyValuePair<Object, float>(o, when)); }
		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				sceneObjects.Remove(go);
				go.transform.parentInternal = null;
				return;
			}
			// A Transform destroyed here is marked destroyed but stays on its GameObject. Unity
			// refuses to destroy a Transform by itself and logs an error.
			if (o is Component comp) {
				if (comp is Behaviour b && IsLive(b)) Message(b, "OnDisable");
				if (comp is MonoBehaviour mb) {
					if (mb.awoken) Message(mb, "OnDestroy");
					StopRoutines(mb, null);
				}
				comp.destroyed = true;
				if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}
	}
}
