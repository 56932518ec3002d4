// The engine's part of the start, shared by the host and the tests: the project's settings, its
// scenes and prefabs (Scenes.cs), the server address, and the touch-screen stand-in (Send, Look).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Game
{
	public const string FirstScene = "splash";

	/// <summary>Registers everything and loads the first scene; api, when given, is the server's address.</summary>
	public static void Start(string api)
	{
		if (!string.IsNullOrEmpty(api))
		{
			UnityModules.Services.API.BaseURL = api.EndsWith("/") ? api : api + "/";
		}
		Register();
		EngineLoop.LoadFirstScene(FirstScene);
	}

	public static void Register()
	{
		Scenes.RegisterLayers();
		Scenes.RegisterPrefabs();
		Scenes.RegisterScenes();
	}

	/// <summary>The first active object named NAME, or with NAME#N the N-th, in the order they were made.</summary>
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), n;
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) n = 1;
		else name = name.Substring(0, hash);
		return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ElementAtOrDefault(n - 1);
	}

	/// <summary>Calls METHOD on the named active object, as a button's click or an event trigger does.</summary>
	public static string Send(string objectName, string method, string arg)
	{
		GameObject go = Find(objectName);
		if (go == null) return "no active object named " + objectName;
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			object[] args = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			object result = m.Invoke(c, args);
			return objectName + "." + method + (result != null ? " -> " + result : "");
		}
		// A button's click: `send OKButton onClick`.
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c.GetType().GetProperty(method)?.GetValue(c) is UnityEngine.Events.UnityEvent e)
			{
				e.Invoke();
				return objectName + "." + method;
			}
		}
		return objectName + " has no method " + method;
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(GameObject)) return Find(arg);
		return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>The active scene and the texts on screen.</summary>
	public static string Look()
	{
		var s = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
		foreach (Text t in Object.FindObjectsOfType<Text>())
		{
			if (!string.IsNullOrEmpty(t.text)) s.Append("  " + t.name + ": " + t.text.Replace("\n", " ") + "\n");
		}
		return s.ToString().TrimEnd();
	}
}
