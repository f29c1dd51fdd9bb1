// Stand-in for the Unity engine: scenes are registered by the host (index, name, build function) and loaded here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		internal Scene(int index, string name) { buildIndex = index; this.name = name; }
		public int buildIndex { get; }
		public string name { get; }
		public static bool operator ==(Scene a, Scene b) => a.buildIndex == b.buildIndex && a.name == b.name;
		public static bool operator !=(Scene a, Scene b) => !(a == b);
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => buildIndex;
	}

	// LoadScene asked for during a frame happens at the end of that frame (as in Unity); asked for between frames
	// (by the host) it happens at once. Loading destroys every object not kept with DontDestroyOnLoad, makes the
	// scene active, runs its build function, sends OnLevelWasLoaded(index) to every active behaviour and then
	// raises sceneLoaded. Unknown scenes log an error and load nothing.
	public static class SceneManager
	{
		static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
		static Scene active = new Scene(-1, "");
		static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
		public static Scene GetActiveScene() => active;
		static int IndexOf(string name) => scenes.Where(s => s.Value.name == name || name.EndsWith("/" + s.Value.name)).Select(s => s.Key).DefaultIfEmpty(-1).First();

		public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), sceneName);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);

		static void LoadScene(int index, string asked)
		{
			AsyncOperation op = Queue(index, asked);
			if (op != null && !Engine.inFrame) LoadPending();
		}
		static AsyncOperation Queue(int index, string asked)
		{
			if (!scenes.ContainsKey(index))
			{
				Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			pending.Add((index, op));
			return op;
		}
		internal static void LoadPending()
		{
			while (pending.Count > 0 && pending[0].op.allowSceneActivation)
			{
				var (index, op) = pending[0];
				pending.RemoveAt(0);
				foreach (GameObject g in Engine.objects.ToArray())
					if ((object)g.transform.parent == null && !g.dontDestroy) Engine.DestroyNow(g);
				active = new Scene(index, scenes[index].name);
				scenes[index].build?.Invoke();
				Engine.SendAll("OnLevelWasLoaded", index);
				op.isDone = true;
				sceneLoaded?.Invoke(active, LoadSceneMode.Single);
			}
		}
		internal static void ResetScenes()
		{
			scenes.Clear(); pending.Clear(); active = new Scene(-1, "");
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine
{
	// Scene loads are done at the end of the frame; isDone is true once loaded. With allowSceneActivation false the
	// load waits until it is set true.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
