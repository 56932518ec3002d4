// Stand-in for the Unity engine (not rebuilt here): SceneManager, Scene and Resources (registered by the host).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }

		public string name { get; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => EngineLoop.activeScene;

		// Completes at the end of the frame.
		public static void LoadScene(string sceneName) => EngineLoop.RequestLoad(sceneName, null);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			return EngineLoop.RequestLoad(sceneName, op) ? op : null;
		}
	}
}

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Stand-in only: the host registers the project's Resources assets (prefabs from EngineLoop.Prefab).
		public static void Register(string path, Object asset) => assets[path] = asset;

		public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

		internal static void Clear() => assets.Clear();
	}
}
