// Stand-in for the Unity engine (not rebuilt here): Application, Debug, SystemInfo, Screen and Input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		// Stand-in only: set by Quit, and the last URL OpenURL was given.
		public static bool isQuitting { get; private set; }
		public static string lastOpenedURL { get; private set; }

		/// <summary>
		/// Here this is a data folder under PlayerPrefs.Folder, created on each read, not Unity's
		/// per-platform location.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(PlayerPrefs.Folder, "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Unlike Unity, which closes the player, this stub only sets isQuitting and logs.
		/// </summary>
		public static void Quit()
		{
			isQuitting = true;
			Debug.Log("Application.Quit");
		}

		/// <summary>
		/// No browser is opened here, unlike Unity; the URL is only stored and logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		internal static void Reset()
		{
			isQuitting = false;
			lastOpenedURL = null;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
			logMessageReceived?.Invoke(condition, stackTrace, type);
	}

	public static class Debug
	{
		static readonly object sync = new object();

		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);

		public static void LogException(Exception exception)
		{
			lock (sync)
			{
				string text = exception.GetType().FullName + ": " + exception.Message;
				Console.WriteLine("[Exception] " + text + Environment.NewLine + exception.StackTrace);
				Application.RaiseLog(text, exception.StackTrace ?? "", LogType.Exception);
			}
		}

		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			lock (sync)
			{
				Console.WriteLine("[" + (type == LogType.Log ? "Log" : type.ToString()) + "] " + text);
				Application.RaiseLog(text, "", type);
			}
		}
	}

	public static class SystemInfo
	{
		// Made once per prefs folder and kept in a file there.
		public static string deviceUniqueIdentifier
		{
			// The identifier here is a random GUID saved in the prefs folder, not one Unity
			// derives from the device.
			get
			{
				string file = Path.Combine(PlayerPrefs.Folder, "device-id");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(PlayerPrefs.Folder);
				File.WriteAllText(file, id);
				return id;
			}
		}
	}

	public static class Screen
	{
		// Settable in the stand-in only.
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		static readonly HashSet<string> pending = new HashSet<string>(), current = new HashSet<string>();
		static readonly HashSet<int> buttonsHeld = new HashSet<int>();

		// Stand-in only: the mouse (touch) position in screen pixels.
		public static Vector3 mousePosition { get; set; }

		// Stand-in only: the key goes down and up during the next frame.
		public static void PressKey(KeyCode key) => PressKey(key.ToString());
		public static void PressKey(string name) { lock (pending) pending.Add(name.ToLowerInvariant()); }

		// Stand-in only: a mouse button (0 = left / touch) stays held until released here.
		public static void SetMouseButton(int button, bool held)
		{
			if (held) buttonsHeld.Add(button);
			else buttonsHeld.Remove(button);
		}

		public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);

		public static bool GetKeyDown(KeyCode key) => current.Contains(key.ToString().ToLowerInvariant());
		public static bool GetKeyUp(string name) => current.Contains(name.ToLowerInvariant());

		internal static void BeginFrame()
		{
			lock (pending)
			{
				current.Clear();
				current.UnionWith(pending);
				pending.Clear();
			}
		}

		internal static void EndFrame() => current.Clear();

		internal static void Reset()
		{
			lock (pending) pending.Clear();
			current.Clear();
			buttonsHeld.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
