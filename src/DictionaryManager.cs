/*
 * Keeps translated strings for each key and language in storage items and looks them up, falling
 * back to the default language. Initialize sets up the storage fields, and SetLanguage,
 * UpdateValues, SetValue and the update properties all depend on them; Get runs Initialize itself
 * while Sentences is null. SetValue creates a DictionarySentence the first time a key is used.
 * UpdateValues writes and saves each value under the current language, then records the update
 * version and time for that language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityModules.DB;

public class DictionaryManager : MonoBehaviour
{
	static StringStorageItem CurrentLangStorage;
	static DictionaryStorageItem LastUpdateVersionStorage;
	static DictionaryStorageItem LastUpdateTimeStorage;
	public static Dictionary<string, DictionarySentence> Sentences;

	public enum Language
	{
		en,
		tr,
		ar
	}

	public static Language DefaultLang = Language.tr;

	public static Language CurrentLang
	{
		get
		{
			// still not initialized
			if (CurrentLangStorage == null)
			{
				return DefaultLang;
			}
			// A stored string that names no language (none stored, as after loading a save without
			// one) gives the default one.
			string lang = CurrentLangStorage.Get();
			return System.Enum.IsDefined(typeof(Language), lang) ? (Language)System.Enum.Parse(typeof(Language), lang) : DefaultLang;
		}
	}

	public static int LastUpdateVersion
	{
		get
		{
			int ver = LastUpdateVersionStorage.GetInt(CurrentLang.ToString());

			// A zero version gives GameSettings.GameVersion instead, so a stored 0 never reports
			// as version 0.
			if (ver == 0)
			{
				ver = GameSettings.GameVersion;
			}

			return ver;
		}
	}

	public static int LastUpdateTime
	{
		get
		{
			// Keyed by the current language's name, so switching language reports that language's
			// own time.
			return LastUpdateTimeStorage.GetInt(CurrentLang.ToString());
		}
	}

	void Awake()
	{
	}

	/// Initialize
	public static void Initialize()
	{
		Sentences = new Dictionary<string, DictionarySentence>();
		/// Storage
		CurrentLangStorage = new StringStorageItem("lang", DefaultLang.ToString());
		LastUpdateTimeStorage = new DictionaryStorageItem("dictionary_last_update_time");
		LastUpdateVersionStorage = new DictionaryStorageItem("dictionary_last_update_version");

		/// Dictionary Definitions
		AddLanguage(new DictionaryLanguage_en());
		AddLanguage(new DictionaryLanguage_ar());
		AddLanguage(new DictionaryLanguage_tr());
	}

	/// A code that names no language is not stored, so the current language stays.
	public static void SetLanguage(string Lang)
	{
		if (System.Enum.IsDefined(typeof(Language), Lang))
		{
			CurrentLangStorage.Set(Lang).Save();
		}
	}

	public static void UpdateValues(Dictionary<string, string> Values, int UpdateTime, int UpdateVersion)
	{
		// Read once, so every value and both stamps in one call go under the same language.
		var CurrentLang = DictionaryManager.CurrentLang;
		foreach (var v in Values)
		{
			DictionaryManager.UpdateValue(v.Key, CurrentLang, v.Value);
		}

		// The stamps are written only after all values, each under the language name, such as
		// "tr".
		LastUpdateVersionStorage.SetInt(CurrentLang.ToString(), UpdateVersion);
		LastUpdateVersionStorage.Save();

		LastUpdateTimeStorage.SetInt(CurrentLang.ToString(), UpdateTime);
		LastUpdateTimeStorage.Save();
	}

	public static void UpdateValue(string Key, Language Lang, string Value)
	{
		SetValue(Key, Lang, Value).Save();
	}

	public static DictionarySentence SetValue(string Key, Language Lang, string Value, bool AsDefaultValue = false)
	{
		// The first use of a key creates its sentence, whose storage is named "s." plus the key.
		if (!Sentences.ContainsKey(Key))
		{
			Sentences[Key] = new DictionarySentence(Key);
		}
		var sentence = Sentences[Key];
		// A default value is written only if the sentence storage held nothing before, so it never
		// replaces a stored value.
		if (AsDefaultValue)
			sentence.SetDefaultValue(Lang, Value);
		else
			sentence.Set(Lang, Value);

		return sentence;
	}

	public static List<DictionaryLanguage> Languages = new List<DictionaryLanguage>();

	public static void AddLanguage(DictionaryLanguage Lang)
	{
		Languages.Add(Lang);
	}

	#region Static methods

	public static string Get(string Key, string Lang)
	{
		if (Sentences == null)
		{
			Initialize();
		}

		// An unknown key gives an empty string rather than null.
		if (!Sentences.ContainsKey(Key))
		{
			return string.Empty;
		}
		var Sentence = Sentences[Key];
		return Sentence.Get(Lang);
	}

	public static string Get(string Key)
	{
		return Get(Key, CurrentLang.ToString());
	}

	#endregion
}

public class DictionarySentence
{
	public int Ver;
	public string Key;

	public DictionaryStorageItem Values;
	
	public DictionarySentence(string _Key)
	{
		Key = _Key;
		Values = new DictionaryStorageItem("s." + _Key)
		{
			PushToStack = false
		};
	}

	public void SetDefaultValue(DictionaryManager.Language Lang, string Value)
	{
		// Every language of the sentence shares one storage item, so a stored value in any
		// language blocks defaults for all.
		if (!Values.IsPreviouslyStored())
		{
			Set(Lang, Value);
		}
	}

	public void Set(DictionaryManager.Language Lang, string Value)
	{
		Values.SetString(Lang.ToString(), Value);
	}

	public void Save()
	{
		Values.Save();
	}

	public string Get(DictionaryManager.Language Lang)
	{
		return Get(Lang.ToString());
	}

	public string Get(string Lang)
	{
		string value = Values.GetString(Lang);
		// Falls back one step: Get("en") with no "en" value returns the "tr" value. If the default
		// is missing as well, null is returned and the recursion stops.
		if (value == null && Lang != DictionaryManager.DefaultLang.ToString())
		{
			return Get(DictionaryManager.DefaultLang.ToString());
		}
		return value;
	}
}
