/*
 * A singleton that persists across scenes and holds app-wide helpers. These cover stored on/off
 * flags for notifications and tutorials, the background audio item, text shaping and line breaking
 * for Arabic, a player-data upload, Unix timestamps and loading a sprite from a URL. Awake sets
 * the static instance and creates the two flag stores. Until it has run, the flag getters return
 * true and the setters do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using UnityModules;
using UnityModules.DB;
using UnityModules.Network;
using UnityModules.Services;

using ArabicSupport;

[RequireComponent(typeof(SocialsManager))]
[RequireComponent(typeof(BackButtonPress))]
public class GameManager : MonoBehaviour {
    public static GameManager Instance = null;

    public AudioSourceItem BackgroundAudioSourceItem { get; private set; }

    private static BoolStorageItem NotificationsStorage;
    private static BoolStorageItem TutorialsStorage;

    public static string DeviceCustomId
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    private void Awake() {
        Instance = this;
        NotificationsStorage = new BoolStorageItem("notifications", true);
        TutorialsStorage = new BoolStorageItem("tutorials", true);

        // Keeps this object across scene loads, so Instance stays valid after the first scene.
        DontDestroyOnLoad(this);
    }

    public static bool IsNotificationsEnabled() {
        if (NotificationsStorage == null)
        {
            return true;
        }
        return NotificationsStorage.Get();
    }

    public static void NotificationsEnabledSet(bool val) {
        if (NotificationsStorage == null)
        {
            return;
        }
        NotificationsStorage.Set(val).Save();
    }

    public static bool IsTutorialsEnabled()
    {
        if (TutorialsStorage == null)
        {
            return true;
        }
        return TutorialsStorage.Get();
    }

    public static void TutorialsEnabledSet(bool val)
    {
        if (TutorialsStorage == null)
        {
            return;
        }
        TutorialsStorage.Set(val).Save();
    }

    public void SetBackgroundAudioSourceItem(AudioSourceItem Item)
    {
        BackgroundAudioSourceItem = Item;
    }

	public static bool IsFirstRun
    {
        get
        {
            return UnityModulesManager.Instance.IsFirstRun();
        }
    }

    public static void ResetStaticVariables()
    {
       
    }

    public static string Localize(string text)
    {
        // Only strings with at least one character in the range tested by IsArabic go to
        // ArabicFixer; others are returned unchanged.
        if (IsArabic(text))
        {
            return ArabicFixer.Fix(text, true, false);
        }
        return text;
    }

    public static bool IsArabic(string strCompare)
    {
        if (string.IsNullOrEmpty(strCompare)) return false;

        char[] charArray = strCompare.ToCharArray();
        if (charArray == null || charArray.Length == 0) return false;

        foreach (char ch in charArray)
        {
            // Returns on the first character whose code lies in 1575–1609 inclusive; a null or
            // empty string returns false.
            if (ch >= 1575 && ch <= 1609)
            {
                return true;
            }
        }

        return false;
    }

    public static void UpdatePlayerData()
    {
        // Sends a freshly constructed playerData; errors are only logged and a successful result
        // is ignored.
        playerData Data = new playerData();
        UpdatePlayerDataRequest request = new UpdatePlayerDataRequest()
        {
            Data = Data
        };
        API.UpdatePlayerData(request, result => {
            if (result.isError)
            {
                Debug.Log("UpdatePlayerData.Error" + result.Error);
                return;
            }
        });
    }

    public static int GetTimeStamp()
    {
        DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Whole seconds since the Unix epoch, truncated by the int cast.
        return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public void FillImageSpriteFromURL(Image imageObject, string url)
    {
        StartCoroutine(FillImageSpriteFromURLCoroutine(imageObject, url));
    }

    IEnumerator FillImageSpriteFromURLCoroutine(Image imageObject, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
           imageObject.sprite = sprite;
            imageObject.color = Color.white;
        }
    }

    public static string SplitIntoLinesIfNeeded(string value, int charsCount)
    {
        // Line breaking is applied only when the current language is Arabic; other languages pass
        // through unchanged.
        if (DictionaryManager.CurrentLang == DictionaryManager.Language.ar)
        {
            return SplitIntoLines(value, charsCount);
        }
        return value;
    }

    public static string SplitIntoLines(string value, int charsCount)
    {
        string result = string.Empty;
        int counter = 0;
        char [] separators = new char[] { ' ', '.', '?', '؟', ',' };
        for (int i = 0; i < value.Length; ++i)
        {
            result += value[i];
            // A newline goes right after the first separator met once the counter has reached
            // charsCount, so the separator stays at the line end. For example, "ab cd ef gh" with
            // 3 breaks after "ab cd " and "ef ", because the counter restarts at 1 on each new
            // line.
            if (counter >= charsCount && Array.IndexOf(separators, value[i]) >= 0)
            {
                result += "\n";
                counter = 0;
            }
            counter++;
        }
        return result;
    }

    public static void OpenURL(string URL)
    {
        Application.OpenURL(URL);
    }
	
}
