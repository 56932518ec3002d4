// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs and ObscuredString (not to be had here).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Each value is kept in PlayerPrefs as base64 text under a key derived from its own; a missing
	/// or unreadable value gives 0, 0f, "" or false.
	/// </summary>
	public static class ObscuredPrefs
	{
		static string StoredKey(string key)
		{
			return "obscured." + Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
		}

		static void Write(string key, string text)
		{
			PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
		}

		static string Read(string key)
		{
			string stored = PlayerPrefs.GetString(StoredKey(key));
			if (string.IsNullOrEmpty(stored))
				return null;
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(stored));
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static void SetInt(string key, int value)
		{
			Write(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Write(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Write(key, value ?? "");
		}

		public static void SetBool(string key, bool value)
		{
			Write(key, value ? "1" : "0");
		}

		public static int GetInt(string key)
		{
			int v;
			return int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
		}

		public static float GetFloat(string key)
		{
			float v;
			return float.TryParse(Read(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
		}

		public static string GetString(string key)
		{
			return Read(key) ?? "";
		}

		public static bool GetBool(string key)
		{
			return Read(key) == "1";
		}
	}

	/// <summary>A string kept XOR-masked in memory; converts to and from string (null stays null).</summary>
	public sealed class ObscuredString
	{
		const char Mask = '\u5A3C';
		readonly char[] masked;

		ObscuredString(string value)
		{
			masked = value.ToCharArray();
			for (int i = 0; i < masked.Length; i++)
				masked[i] ^= Mask;
		}

		public override string ToString()
		{
			var chars = (char[])masked.Clone();
			for (int i = 0; i < chars.Length; i++)
				chars[i] ^= Mask;
			return new string(chars);
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			return value is null ? null : value.ToString();
		}
	}
}
