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
	}

	// LoadScene asked for during a frame happens at the end of that frame (as in Unity); asked for between frames
	// (by the host) it happens at once. Loading destroys every object not kept with DontDestroyOnLoad, makes the
	// scene active, runs its build function, sends OnLevelWasLoaded(index) to every active behaviour and then
	// raises sceneLoaded. Unknown scenes log an error and load nothing.
	public static class SceneManager
	{
		static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
		static Scene active = new Scene(-1, "");
		static readonly List<int> pending = new List<int>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
		public static Scene GetActiveScene() => active;
		static int IndexOf(string name) => scenes.Where(s => s.Value.name == name || name.EndsWith("/" + s.Value.name)).Select(s => s.Key).DefaultIfEmpty(-1).First();

		public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), sceneName);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);

		static void LoadScene(int index, string asked)
		{
			if (!scenes.ContainsKey(index))
			{
				Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pending.Add(index);
			if (!Engine.inFrame) LoadPending();
		}
		internal static void LoadPending()
		{
			while (pending.Count > 0)
			{
				int index = pending[0];
				pending.RemoveAt(0);
				foreach (GameObject g in Engine.objects.ToArray())
					if ((object)g.transform.parent == null && !g.dontDestroy) Engine.DestroyNow(g);
				active = new Scene(index, scenes[index].name);
				scenes[index].build?.Invoke();
				Engine.SendAll("OnLevelWasLoaded", index);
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
