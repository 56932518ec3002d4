// Stand-in for the Unity engine (not rebuilt here): the frame loop, scenes and prefabs; EngineLoop itself is stand-in-only API.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();         // live objects, creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // live scripts, creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static int suspend, buildingAsset, frame;
		internal static bool inEndOfFrame;
		internal static Scene activeScene;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static double fixedAccumulator;

		// Other stand-in areas clear their own state here when the tests reset the engine.
		internal static event Action Resetting;

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		// Builds an asset hierarchy: it gets no messages, is never unloaded and FindObjectsOfType does not see it.
		public static GameObject Prefab(Action<GameObject> build)
		{
			buildingAsset++;
			try
			{
				var root = new GameObject("Prefab");
				build(root);
				return root;
			}
			finally { buildingAsset--; }
		}

		// A scene's or prefab's field left empty on purpose (None in the inspector): it gets no blank placeholder.
		public static void LeaveEmpty(Component owner, string field) => Placeholders.empty.Add((owner, field));

		// Loads a scene at once (the start of the game).
		public static void LoadFirstScene(string name) => LoadNow(name);

		public static void Step(float deltaTime)
		{
			frame++;
			Input.BeginFrame();
			Time.Advance(deltaTime);
			fixedAccumulator += deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				RunStarts();
				Time.BeginFixedStep();
				try
				{
					Each("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
				finally { Time.inFixedStep = false; }
			}
			RunStarts();
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (c.IsReady(false)) c.Run();
			Each("LateUpdate");
			Each("OnGUI");
			inEndOfFrame = true;
			try
			{
				foreach (Coroutine c in coroutines.ToArray())
					if (c.IsReady(true)) c.Run();
			}
			finally { inEndOfFrame = false; }
			while (pendingDestroy.Count > 0)
			{
				Object[] doomed = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in doomed) Lifecycle.DestroyNow(o);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadNow(name);
				if (op != null) op.isDone = true;
			}
			Input.EndFrame();
		}

		// Start runs once, before the script's first FixedUpdate/Update, for every awake, active and enabled script.
		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.enabled && mb.isLiveAndActive)
				{
					mb.started = true;
					Messages.Invoke(mb, "Start");
				}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabled && mb.isLiveAndActive) Messages.Invoke(mb, message);
		}

		internal static bool RequestLoad(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			pendingScene = name;
			pendingOperation = op;
			return true;
		}

		static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				RequestLoad(name, null);
				return;
			}
			Unload(false);
			activeScene = new Scene(name, sceneOrder.IndexOf(name));
			Time.LevelLoaded();
			var before = new HashSet<GameObject>(objects);
			suspend++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { suspend--; }
			Placeholders.Fill(objects.FindAll(o => !before.Contains(o)));
			foreach (GameObject go in objects.ToArray())
				if (go.transform.m_parent == null) Lifecycle.ActivateTree(go);
		}

		// Destroys every root object (OnDisable, then OnDestroy); those kept by DontDestroyOnLoad stay unless all.
		static void Unload(bool all)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.m_parent == null && (all || !go.kept)) Lifecycle.DestroyNow(go);
		}

		// Unloads everything and clears kept objects, registries, time and input (between tests).
		public static void Reset()
		{
			Unload(true);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			suspend = buildingAsset = frame = 0;
			inEndOfFrame = false;
			activeScene = default;
			pendingScene = null;
			pendingOperation = null;
			fixedAccumulator = 0;
			Time.Reset();
			Resources.Clear();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
			Resetting?.Invoke();
		}
	}

	public static class Time
	{
		internal static double timeD, fixedTimeD, realtime, levelLoadTime;
		internal static bool inFixedStep;
		static float delta;

		public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
		public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
		public static float fixedDeltaTime => 0.02f;
		public static float realtimeSinceStartup => (float)realtime;
		public static float timeSinceLevelLoad => (float)(timeD - levelLoadTime);

		internal static void Advance(float dt)
		{
			delta = dt;
			timeD += dt;
			realtime += dt;
		}

		internal static void BeginFixedStep()
		{
			fixedTimeD += fixedDeltaTime;
			inFixedStep = true;
		}

		internal static void LevelLoaded() => levelLoadTime = timeD;

		internal static void Reset()
		{
			timeD = fixedTimeD = realtime = levelLoadTime = 0;
			delta = 0f;
			inFixedStep = false;
		}
	}
}
