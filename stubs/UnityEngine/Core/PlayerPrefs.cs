// Stand-in for the Unity engine (not rebuilt here): PlayerPrefs kept in <UNITY_PREFS_DIR>/prefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object sync = new object();
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		// Stand-in only: the folder of prefs.json, the device id and persistentDataPath ("data").
		public static string Folder =>
			Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") is string dir && dir.Length > 0
				? dir
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-prefs");

		static string FilePath => Path.Combine(Folder, "prefs.json");

		// Reads the file again when the folder has changed since the last load.
		static void Load()
		{
			string folder = Folder;
			if (folder == loadedFrom) return;
			loadedFrom = folder;
			values.Clear();
			string file = Path.Combine(folder, "prefs.json");
			if (!File.Exists(file)) return;
			// Strings that look like dates stay as written.
			JObject stored = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
			foreach (KeyValuePair<string, JToken> p in stored)
			{
				switch (p.Value.Type)
				{
					case JTokenType.Integer: values[p.Key] = p.Value.Value<int>(); break;
					case JTokenType.Float: values[p.Key] = p.Value.Value<float>(); break;
					default: values[p.Key] = p.Value.Value<string>(); break;
				}
			}
		}

		static void Set(string key, object value)
		{
			lock (sync)
			{
				Load();
				values[key] = value;
				// Every Set writes prefs.json to disk at once; Unity keeps changes in memory and
				// writes them only on Save or when the application quits.
				Save();
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (sync)
			{
				Load();
				return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
			}
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

		public static bool HasKey(string key)
		{
			lock (sync) { Load(); return values.ContainsKey(key); }
		}

		public static void DeleteKey(string key)
		{
			// A key that was present is written out at once here; Unity only drops it from memory
			// until the next Save or quit.
			lock (sync) { Load(); if (values.Remove(key)) Save(); }
		}

		public static void Save()
		{
			lock (sync)
			{
				Load();
				Directory.CreateDirectory(Folder);
				var json = new JObject();
				foreach (KeyValuePair<string, object> p in values) json[p.Key] = JToken.FromObject(p.Value);
				File.WriteAllText(FilePath, json.ToString(Formatting.Indented));
			}
		}

		internal static void Reload()
		{
			lock (sync) loadedFrom = null;
		}
	}
}
