// Stand-in for Unity's engine API (core): Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, the script lifecycle and messages, coroutines and yield instructions, Time, Input,
// Debug, Application, PlayerPrefs, Resources, Screen, attributes, and Engine, the host API that
// registers scenes and prefabs and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int ids;
		[NonSerialized] internal int id = ++ids;
		[NonSerialized] internal bool dead;
		[NonSerialized] string nm;
		public virtual string name { get => nm; set => nm = value; }
		static bool Null(Object o) => o is null || o.dead;
		public static bool operator ==(Object a, Object b) => Null(a) || Null(b) ? Null(a) && Null(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Null(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && dead;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object Copy() { var c = (Object)MemberwiseClone(); c.id = ++ids; return c; }
		public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object obj) => Engine.Keep(obj);
		public static Object FindObjectOfType(Type t) => Engine.Live().SelectMany(g => g.comps).FirstOrDefault(t.IsInstanceOfType);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal SceneData sc;
		internal bool act = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			transform = new Transform();
			Engine.Attach(this, transform);
			if (!asset) Engine.AddRoot(this);
		}
		internal bool live { get { var r = transform.root.gameObject; return !dead && r.sc != null && r.sc.loaded; } }
		public bool activeSelf => act;
		public bool activeInHierarchy => act && !dead && (transform.par == null || transform.par.gameObject.activeInHierarchy);
		public void SetActive(bool v)
		{
			if (act == v) return;
			act = v;
			Engine.SyncTree(this);
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Engine.Attach(this, c);
			return c;
		}
		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (includeInactive || activeInHierarchy)
				foreach (var c in comps) if (c is T t) return t;
			foreach (var k in transform.kids)
			{
				var r = k.gameObject.GetComponentInChildren<T>(includeInactive);
				if (r != null) return r;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			foreach (var g in Engine.Tree(this))
				if (includeInactive || g.activeInHierarchy) l.AddRange(g.comps.OfType<T>());
			return l.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.par)
				if (t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.comps) if (c is T r) return r;
			return default;
		}
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool got = false;
			foreach (var c in comps.ToArray())
			{
				var m = c is MonoBehaviour && !c.dead ? Engine.Find(c.GetType(), methodName) : null;
				if (m == null) continue;
				got = true;
				Engine.Call(c, m, value);
			}
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		/// <summary>
		/// Any string serves as a tag here, so an undefined tag gives null, or an empty array from
		/// FindGameObjectsWithTag, while Unity throws for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform() { }
		public Transform parent { get => par; set => SetParent(value); }
		public Transform root => par == null ? this : par.root;
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
		List<Transform> Siblings => par != null ? par.kids : gameObject.sc?.roots.Select(g => g.transform).ToList() ?? new List<Transform>();
		public int GetSiblingIndex() => Siblings.IndexOf(this);
		public void SetAsLastSibling()
		{
			if (par != null) { par.kids.Remove(this); par.kids.Add(this); }
			else if (gameObject.sc != null) { gameObject.sc.roots.Remove(gameObject); gameObject.sc.roots.Add(gameObject); }
		}
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, par) || (p != null && p.IsChildOf(this))) return;
			Vector3 pos = position, sca = lossyScale;
			var rot = rotation;
			var scene = root.gameObject.sc;
			if (par != null) par.kids.Remove(this); else scene?.roots.Remove(gameObject);
			par = p;
			gameObject.sc = null;
			if (p != null) p.kids.Add(this);
			else if (scene != null) { gameObject.sc = scene; scene.roots.Add(gameObject); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(sca.x, ps.x), Div(sca.y, ps.y), Div(sca.z, ps.z));
			}
			Engine.SyncTree(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 position
		{
			get => par == null ? localPosition : par.TransformPoint(localPosition);
			set => localPosition = par == null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => par == null ? localRotation : par.rotation * localRotation;
			set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);
		public Vector3 TransformPoint(Vector3 p)
		{
			var w = localRotation * Vector3.Scale(p, localScale) + localPosition;
			return par == null ? w : par.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			var p = Quaternion.Inverse(localRotation) * ((par == null ? w : par.InverseTransformPoint(w)) - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Vector3 right => rotation * Vector3.right;
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
		public Transform Find(string path)
		{
			var t = this;
			foreach (var n in path.Split('/'))
				if ((t = t.kids.FirstOrDefault(k => k.name == n)) == null) return null;
			return t;
		}
		public bool IsChildOf(Transform t)
		{
			for (var x = this; x != null; x = x.par) if (ReferenceEquals(x, t)) return true;
			return false;
		}
	}

	public class Behaviour : Component
	{
		bool en = true;
		[NonSerialized] internal bool awoken, on, started;
		public bool enabled
		{
			get => en;
			set { if (en != value) { en = value; Engine.Sync(this); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() => Engine.StopCos(this);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float t;
		public WaitForSeconds(float seconds) { t = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Runs as a nested routine: it waits a frame at a time while keepWaiting holds.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> f;
		public WaitUntil(Func<bool> predicate) { f = predicate; }
		public override bool keepWaiting => !f();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> f;
		public WaitWhile(Func<bool> predicate) { f = predicate; }
		public override bool keepWaiting => f();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action run;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
		public static float time => (float)Engine.time;
	}

	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		/// <summary>
		/// mousePosition and touches are plain fields the host sets, whereas Unity reads the
		/// device. GetKeyDown reports only keys given to Engine.PressKey, and only during the next
		/// Step after the call.
		/// </summary>
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		internal static void Press(KeyCode k) => next.Add(k);
		internal static void Frame() { down = next; next = new HashSet<KeyCode>(); }
		internal static void Reset() { down.Clear(); next.Clear(); mousePosition = Vector3.zero; touches = new Touch[0]; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is a settable pair fixed at 1280 by 720 until the host changes it, not
		/// the real display as in Unity.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Debug
	{
		static readonly object gate = new object();
		/// <summary>
		/// Every log line goes to standard error, whereas Unity routes messages to its console and
		/// log handlers. LogError adds an Error: prefix, and LogException drops reflection frames
		/// from the stack trace.
		/// </summary>
		static void W(string s) { lock (gate) Console.Error.WriteLine(s); }
		public static void Log(object message) => W(message?.ToString() ?? "Null");
		public static void LogError(object message) => W("Error: " + message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogException(Exception e) => W(e.GetType().FullName + ": " + e.Message + "\n" +
			string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
		Portuguese = 28, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public static class Application
	{
		/// <summary>
		/// platform and systemLanguage are plain fields the host sets, and Engine.Reset puts back
		/// Android and English, whereas Unity reports the running device. targetFrameRate is only
		/// stored, since frames advance only when the host calls Engine.Step or Engine.Run.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static string persistentDataPath
		{
			get
			{
				// Unlike Unity, whose path is fixed by platform and product, this one comes from
				// the PERSISTENT_DATA_PATH environment variable when set, or else a UnityStandIn
				// folder under local application data. The folder is created on every read.
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// Quit only sets Engine.quitRequested, calls OnApplicationQuit on awoken behaviours of
		/// active objects and saves PlayerPrefs, once until Engine.Reset. Frames still run if the
		/// host keeps stepping, whereas Unity ends the player.
		/// </summary>
		public static void Quit() => Engine.Quit();
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> d;
		/// <summary>
		/// Unlike Unity's platform store, prefs live in memory until Save writes them all to this
		/// text file. Each line holds a type letter, the escaped key and the escaped value,
		/// separated by tabs. The file is read once, on first access, and lines without three parts
		/// are skipped.
		/// </summary>
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, object> D
		{
			get
			{
				if (d != null) return d;
				d = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						var inv = CultureInfo.InvariantCulture;
						d[k] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
					}
				return d;
			}
		}
		static T Get<T>(string k, T def) => D.TryGetValue(k, out var v) && v is T t ? t : def;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => D[key] = value;
		public static void Save()
		{
			if (d == null) return;
			File.WriteAllLines(FilePath, d.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
				Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		internal static void Reset() { d = null; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			// Unlike Unity, which reads assets built into the player, this looks first in prefabs
			// registered through Engine and then in a cache. Next it tries a file under Resources
			// beside the program with one of four extensions, loaded once. Any Sound/ path gets a
			// new AudioClip even with no file.
			if (Engine.assets.TryGetValue(path, out var a) || cache.TryGetValue(path, out a)) return a;
			foreach (var ext in new[] { ".csv", ".txt", ".bytes", ".json" })
			{
				var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(f)) return cache[path] = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f));
			}
			if (path.StartsWith("Sound/")) return cache[path] = new AudioClip(path.Substring(6), 1);
			return null;
		}
		internal static void Clear() => cache.Clear();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	internal sealed class SceneData
	{
		public readonly string name;
		public readonly List<GameObject> roots = new List<GameObject>();
		public bool loaded = true;
		public SceneData(string name) { this.name = name; }
	}

	public static partial class Engine
	{
		public static bool quitRequested;
		internal static double time, utime;
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Behaviour> all = new List<Behaviour>();
		static readonly List<Coroutine> cos = new List<Coroutine>();
		static readonly List<(Object o, double t)> timed = new List<(Object, double)>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<GameObject> pend = new List<GameObject>();
		static readonly HashSet<GameObject> pendSet = new HashSet<GameObject>();
		static int defer;

		internal static System.Random Rng() =>
			int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out var s) ? new System.Random(s) : new System.Random();

		public static void RegisterScene(string name, Action build) => builders[name] = build;
		public static GameObject NewPrefab(string name) => new GameObject(name, true);
		public static void RegisterPrefab(string path, Object asset) => assets[path] = asset;
		public static void PressKey(KeyCode key) => Input.Press(key);

		public static IEnumerable<GameObject> Roots() =>
			scenes.Append(keep).SelectMany(s => s.roots.ToList()).Where(g => !g.dead).ToList();

		public static void Run(float seconds, float dt = 1f / 30)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds / dt - 1e-3); i < n; i++) Step(dt);
		}

		public static void Step(float dt = 1f / 30)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			time += Time.deltaTime;
			utime += dt;
			// What input destroyed between frames is gone before this frame runs, as in Unity.
			Sweep();
			Input.Frame();
			RunOps();
			for (bool again = true; again;)
			{
				again = false;
				foreach (var b in all.ToArray())
					if (b.on && !b.started && !b.dead)
					{
						b.started = again = true;
						var m = Find(b.GetType(), "Start");
						if (m != null && Call(b, m, null) is IEnumerator e) ((MonoBehaviour)b).StartCoroutine(e);
					}
			}
			Each("Update");
			foreach (var b in all.ToArray()) if (b.on && b is AI.NavMeshAgent a) a.Tick();
			foreach (var c in cos.ToArray()) if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
			Physics.Tick();
			Each("LateUpdate");
			foreach (var c in cos.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
			for (int i = timed.Count - 1; i >= 0; i--)
				if (timed[i].t <= time + 1e-5) { doomed.Add(timed[i].o); timed.RemoveAt(i); }
			Sweep();
			all.RemoveAll(b => b.dead);
			cos.RemoveAll(c => c.done);
			Physics.all.RemoveAll(c => c.dead);
		}

		static void Sweep()
		{
			while (doomed.Count > 0)
			{
				var l = doomed.ToList();
				doomed.Clear();
				foreach (var o in l) Kill(o);
			}
		}

		static void Each(string msg)
		{
			foreach (var b in all.ToArray())
			{
				if (!b.on || !b.started || b.dead) continue;
				var m = Find(b.GetType(), msg);
				if (m != null) Call(b, m, null);
			}
		}

		public static void Reset()
		{
			foreach (var s in scenes.ToList()) Unload(s);
			Unload(keep);
			keep = new SceneData("DontDestroyOnLoad");
			scenes.Clear();
			active = building = null;
			all.Clear(); cos.Clear(); timed.Clear(); doomed.Clear(); pend.Clear(); pendSet.Clear(); ops.Clear();
			Physics.Reset();
			builders.Clear(); assets.Clear();
			Resources.Clear(); PlayerPrefs.Reset(); Input.Reset(); AndroidActivity.Reset(); Random.Reseed();
			defer = 0;
			time = utime = 0;
			Time.frameCount = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.timeScale = 1;
			quitRequested = false;
			Application.platform = RuntimePlatform.Android;
			Application.systemLanguage = SystemLanguage.English;
			RenderTexture.active = null;
		}

		internal static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			foreach (var b in all.ToArray())
				if (b.awoken && !b.dead && b is MonoBehaviour && b.go.activeInHierarchy)
				{
					var m = Find(b.GetType(), "OnApplicationQuit");
					if (m != null) Call(b, m, null);
				}
			PlayerPrefs.Save();
		}

		// ---- objects and lifecycle
		internal static List<GameObject> Tree(GameObject g)
		{
			var l = new List<GameObject>();
			Walk(g.transform, l);
			return l;
		}

		static void Walk(Transform t, List<GameObject> l)
		{
			l.Add(t.gameObject);
			foreach (var k in t.kids) Walk(k, l);
		}

		internal static IEnumerable<GameObject> Live() => Roots().SelectMany(Tree).Where(g => g.activeInHierarchy);

		internal static void Attach(GameObject g, Component c)
		{
			c.go = g;
			g.comps.Add(c);
			if (c is Collider col) Physics.all.Add(col);
			if (c is MonoBehaviour) Defaults(c, 0);
			if (c is Behaviour b) { all.Add(b); Sync(b); }
		}

		// As Unity's serializer does for a script's serialized fields (public or [SerializeField]):
		// a null string becomes "", a null array or list an empty one, a null [Serializable] class
		// of the game's own a new instance.
		static void Defaults(object o, int depth)
		{
			for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Inst))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(o) != null) continue;
					var ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (depth < 7 && Own(ft) && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
						Defaults(v = Activator.CreateInstance(ft), depth + 1);
					if (v != null) f.SetValue(o, v);
				}
		}

		static bool Own(Type t) => t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");

		static void Pend(GameObject g) { if (pendSet.Add(g)) pend.Add(g); }

		internal static void SyncTree(GameObject g)
		{
			foreach (var x in Tree(g))
				if (defer > 0) Pend(x);
				else foreach (var c in x.comps.ToArray()) if (c is Behaviour b) Sync(b);
		}

		internal static void Sync(Behaviour b)
		{
			if (b.dead) return;
			var g = b.go;
			if (defer > 0) { Pend(g); return; }
			bool live = g.live && g.activeInHierarchy;
			if (!b.awoken)
			{
				if (!live) return;
				b.awoken = true;
				CallMsg(b, "Awake");
				live = g.live && g.activeInHierarchy;
			}
			bool want = live && b.enabled && !b.dead;
			if (want && !b.on) { b.on = true; CallMsg(b, "OnEnable"); }
			else if (!want && b.on) { b.on = false; CallMsg(b, "OnDisable"); }
			if (!live) StopCos(b);
		}

		static void EndDefer()
		{
			if (--defer > 0) return;
			var l = pend.ToList();
			pend.Clear();
			pendSet.Clear();
			foreach (var g in l)
				foreach (var c in g.comps.ToArray())
					if (c is Behaviour b && !b.awoken && !b.dead && g.live && g.activeInHierarchy) { b.awoken = true; CallMsg(b, "Awake"); }
			foreach (var g in l) foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Sync(b);
		}

		internal static void Destroy(Object o, float t)
		{
			if (o is null) return;
			if (t > 0) timed.Add((o, time + t)); else doomed.Add(o);
		}

		static void Kill(Object o)
		{
			if (o.dead) return;
			if (o is Transform tr) o = tr.gameObject;
			if (o is GameObject g)
			{
				var tree = Tree(g);
				foreach (var x in tree) foreach (var c in x.comps) if (c is Behaviour b && b.on) { b.on = false; CallMsg(b, "OnDisable"); }
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) KillComp(c);
				foreach (var x in tree) x.dead = true;
				if (g.transform.par != null) g.transform.par.kids.Remove(g.transform); else g.sc?.roots.Remove(g);
			}
			else if (o is Component c) { KillComp(c); c.go.comps.Remove(c); }
			else o.dead = true;
		}

		static void KillComp(Component c)
		{
			if (c.dead) return;
			if (c is Behaviour b)
			{
				if (b.on) { b.on = false; CallMsg(b, "OnDisable"); }
				StopCos(b);
				if (b.awoken) CallMsg(b, "OnDestroy");
			}
			c.dead = true;
		}

		internal static void Keep(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.gameObject;
			if (g is null) return;
			var r = g.transform.root.gameObject;
			if (r.sc == null || r.sc == keep) return;
			r.sc.roots.Remove(r);
			r.sc = keep;
			keep.roots.Add(r);
		}

		// ---- Instantiate: clones a hierarchy; references into it are pointed at the clone
		internal static Object Clone(Object o)
		{
			if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = o as GameObject ?? (o as Component)?.gameObject;
			if (src is null) return o.Copy();
			defer++;
			var map = new Dictionary<Object, Object>();
			GameObject root;
			try
			{
				root = Dup(src, null, map);
				root.name = src.name + "(Clone)";
				foreach (var kv in map)
					if (kv.Key is Component s && !(s is Transform))
						foreach (var f in Fields(s.GetType())) f.SetValue(kv.Value, Remap(f.GetValue(s), map, 0));
			}
			finally { EndDefer(); }
			return o is Component oc ? map[oc] : root;
		}

		static GameObject Dup(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name, parent != null) { tag = s.tag, layer = s.layer, act = s.act };
			Transform t = g.transform, st = s.transform;
			map[s] = g;
			map[st] = t;
			if (parent != null) { t.par = parent; parent.kids.Add(t); }
			t.localPosition = parent == null ? st.position : st.localPosition;
			t.localRotation = parent == null ? st.rotation : st.localRotation;
			t.localScale = st.localScale;
			foreach (var c in s.comps)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					map[c] = n;
					Attach(g, n);
				}
			foreach (var k in st.kids) Dup(k.gameObject, t, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static FieldInfo[] Fields(Type t)
		{
			if (!fieldCache.TryGetValue(t, out var fs))
			{
				var l = new List<FieldInfo>();
				for (var x = t; x != null && x != typeof(Component) && x != typeof(object); x = x.BaseType)
					l.AddRange(x.GetFields(Inst).Where(f => !f.IsNotSerialized && !f.IsLiteral));
				fieldCache[t] = fs = l.ToArray();
			}
			return fs;
		}

		// Unity objects map into the clone; lists and arrays are copied; the game's own
		// [Serializable] classes are copied field by field, as Unity's serializer does.
		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				// Delegates are kept, still bound to the original's targets, whereas Unity does
				// not serialize delegate fields, so its clone does not carry them over.
				case Delegate _: return v;
				case Array a when a.Rank == 1:
					var b = (Array)a.Clone();
					if (!a.GetType().GetElementType().IsPrimitive)
						for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map, depth), i);
					return b;
			}
			var t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(Remap(e, map, depth));
				return n;
			}
			// Nesting stops at depth 7, below Unity's serializer limit of 10, and deeper objects
			// are shared with the original.
			if (depth < 7 && Own(t))
			{
				var n = memberwise.Invoke(v, null);
				foreach (var f in Fields(t)) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
				return n;
			}
			// Any other value, such as a Dictionary or a class not marked [Serializable], is
			// shared with the original. Unity would not serialize it, and its clone would keep
			// whatever its own field initializers give.
			return v;
		}

		// ---- messages
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type t, string name)
		{
			if (!methods.TryGetValue((t, name), out var m))
			{
				for (var x = t; x != null && m == null; x = x.BaseType)
					m = x.GetMethods(Inst).FirstOrDefault(i => i.Name == name && i.GetParameters().Length <= 1);
				methods[(t, name)] = m;
			}
			return m;
		}

		static void CallMsg(Behaviour b, string name)
		{
			var m = Find(b.GetType(), name);
			if (m != null) Call(b, m, null);
		}

		internal static object Call(object target, MethodInfo m, object arg)
		{
			try
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) return m.Invoke(target, null);
				var pt = ps[0].ParameterType;
				return m.Invoke(target, new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// ---- coroutines
		internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
		{
			if (e == null) return null;
			if (b.dead || !b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = b };
			c.st.Push(e);
			cos.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCos(MonoBehaviour b)
		{
			foreach (var c in cos) if (c.owner == (object)b) c.done = true;
		}

		static void StopCos(Behaviour b) { if (b is MonoBehaviour m) StopCos(m); }

		static bool Ready(Coroutine c)
		{
			if (c.frame >= Time.frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return time + 1e-5 >= c.until;
				case Coroutine o: return o.done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var e = c.st.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); c.done = true; break; }
				if (c.done) break;
				if (!more)
				{
					c.st.Pop();
					if (c.st.Count == 0) c.done = true;
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator n) { c.st.Push(n); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = time + w.t;
				break;
			}
		}

		// The enabled cameras of live, active objects (Camera.main asks each frame; a tree walk is slow).
		internal static IEnumerable<Camera> Cameras() => all.OfType<Camera>().Where(c => c.on && !c.dead);
	}
}
