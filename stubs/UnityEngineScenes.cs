// Stand-in for Unity's engine API (scenes): SceneManager, Scene and LoadSceneMode, built through the
// builders the host registers with Engine.RegisterScene; loads complete at the start of a later frame.
// Also the marker namespaces UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Networking,
// which src/ imports without using.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData active, building, keep = new SceneData("DontDestroyOnLoad");
		internal static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
		public static bool loading => ops.Count > 0;

		internal static SceneData Active
		{
			get
			{
				if (active == null || !active.loaded) scenes.Add(active = new SceneData("Untitled"));
				return active;
			}
		}

		internal static void AddRoot(GameObject g)
		{
			g.sc = building ?? Active;
			g.sc.roots.Add(g);
			if (defer > 0) Pend(g);
		}

		internal static AsyncOperation Queue(Action run)
		{
			var op = new AsyncOperation { run = run };
			ops.Add(op);
			return op;
		}

		static void RunOps()
		{
			var l = ops.ToList();
			ops.Clear();
			for (int i = 0; i < l.Count; i++)
			{
				var op = l[i];
				if (!op.allowSceneActivation)
				{
					ops.InsertRange(0, l.Skip(i));
					break;
				}
				op.run();
				op.isDone = true;
			}
		}

		internal static void Load(string name, LoadSceneMode mode)
		{
			if (!builders.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToList()) Unload(s);
			var sd = new SceneData(name);
			scenes.Add(sd);
			if (mode == LoadSceneMode.Single || active == null || !active.loaded) active = sd;
			var prev = building;
			building = sd;
			defer++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = prev; EndDefer(); }
		}

		internal static void Unload(SceneData s)
		{
			s.loaded = false;
			foreach (var r in s.roots.ToList()) Kill(r);
			scenes.Remove(s);
			if (active == s) active = scenes.FirstOrDefault();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneData d;
		internal Scene(SceneData d) { this.d = d; }
		public bool isLoaded => d != null && d.loaded;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
			Engine.Queue(() => Engine.Load(sceneName, mode));
		public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.Queue(() =>
		{
			var s = Engine.scenes.FirstOrDefault(x => x.name == sceneName);
			if (s == null) Debug.LogError("Scene to unload is invalid: " + sceneName);
			else Engine.Unload(s);
		});
		public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || scene.d == Engine.keep) return false;
			Engine.active = scene.d;
			return true;
		}
	}
}

namespace UnityEngine.UI { internal static class Marker { } }
namespace UnityEngine.EventSystems { internal static class Marker { } }
namespace UnityEngine.Networking { internal static class Marker { } }
