/*
 * Drives the settings screen. Awake records the current language, fills the version label, volume
 * sliders and toggles from stored state, and wires their change events to GameManager and
 * AudioSourcesManager, with both sliders reaching up to 2. Language toggles add themselves through
 * RegisterLanguageOption, and LanguageChanged switches off the toggles of other languages and
 * re-localizes the two heading texts. When the scene is destroyed with a language different from
 * the one seen in Awake, a request for that language's game texts is sent, and a successful
 * non-empty reply is stored in DictionaryManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsSceneManager : BaseSceneManager
{
    public Text GameVersionText;
    public Slider SoundValueSlider;
    public Slider MusicValueSlider;
    public Toggle NotificationsToggle;
    public Toggle TutorialsToggle;

    /// <summary>
    /// Points at the live settings scene between Awake and OnDestroy, and is null otherwise.
    /// </summary>
    public static SettingsSceneManager Instance;
    public Text SettingsWordText;
    public Text LanguageWordText;

    /// <summary>
    /// Language that was current when the scene opened; OnDestroy compares against it to decide
    /// whether new texts must be fetched.
    /// </summary>
    private DictionaryManager.Language InitialLanguage;
    public System.Collections.Generic.List<LanguageSettingToggle> LanguagesOptions = new System.Collections.Generic.List<LanguageSettingToggle>();

    internal void RegisterLanguageOption(LanguageSettingToggle languageSettingToggle)
    {
        LanguagesOptions.Add(languageSettingToggle);
    }
    void Awake()
    {
        Instance = this;
        InitialLanguage = DictionaryManager.CurrentLang;
        GameVersionText.text = GeneralSettings.GameVersionLabel;
        // The range is raised first, so a stored volume above 1 is shown unclamped.
        SoundValueSlider.maxValue = 2.0f;
        MusicValueSlider.maxValue = 2.0f;
        // Without an AudioSourcesManager the sliders keep their default values.
        if (AudioSourcesManager.Instance != null)
        {
            SoundValueSlider.value = AudioSourcesManager.Instance.SoundsVolume;
            MusicValueSlider.value = AudioSourcesManager.Instance.MusicVolume;
        }
        NotificationsToggle.isOn = GameManager.IsNotificationsEnabled();
        TutorialsToggle.isOn = GameManager.IsTutorialsEnabled();
        // Listeners are attached only after the initial values are set, so filling the controls
        // here does not write settings back or play click sounds.
        NotificationsToggle.onValueChanged.AddListener(x => { GameManager.NotificationsEnabledSet(x); PermanentObjects.Instance.AudioClips.PlayClickClip(); });
        TutorialsToggle.onValueChanged.AddListener(x => { GameManager.TutorialsEnabledSet(x); PermanentObjects.Instance.AudioClips.PlayClickClip(); });
        //
        MusicValueSlider.onValueChanged.AddListener(x => { MusicValueChanged(x); });
        SoundValueSlider.onValueChanged.AddListener(x => { SoundValueChanged(x); });
    }

    /// <summary>
    /// Called when the volume of Music changed by event (volume slider changed value)
    /// </summary>
    /// <param name="Val"></param>
    public void MusicValueChanged(float Val)
    {
        AudioSourcesManager.Instance.SetMusicVolume(Val);
    }

    /// <summary>
    /// Called when the volume of Sound changed by event (volume slider changed value)
    /// </summary>
    /// <param name="Val"></param>
    public void SoundValueChanged(float Val)
    {
        AudioSourcesManager.Instance.SetSoundVolume(Val);
    }

    private void OnDestroy()
    {
        Instance = null;
        if (InitialLanguage != DictionaryManager.CurrentLang)
        {
            UpdateDictionary();
        }
    }

    public void LanguageChanged(string Lang)
    {
        // Because only one stay on except when the first start
        foreach (LanguageSettingToggle toggle in LanguagesOptions)
        {
            // Every registered toggle whose Value differs from Lang is switched off, and the
            // matching toggle is left as it is.
            if (toggle.Value != Lang)
            {
                if (toggle.Toggle.isOn)
                {
                    toggle.Toggle.isOn = false;
                }
                continue;
            }
        }
        SettingsWordText.text = GameManager.Localize(DictionaryManager.Get("settings"));
        LanguageWordText.text = GameManager.Localize(DictionaryManager.Get("language"));
    }

    void UpdateDictionary()
    {
        var request = new UnityModules.Services.GetGameTextsRequest
        {
            Lang = DictionaryManager.CurrentLang.ToString(),
            LastUpdateTime = DictionaryManager.LastUpdateTime,
            LastUpdateVersion = DictionaryManager.LastUpdateVersion
        };

        UnityModules.Services.API.GetGameTexts(request, OnGetGameTextsResult);
    }

    private void OnGetGameTextsResult(UnityModules.Services.GetGameTextsResult result)
    {
        // On error, or on a successful result with no values, the stored dictionary is left
        // unchanged.
        if (result.isError)
        {
            // Failed, maybe server offline
        }
        else if (result.Values.Count > 0)
        {
            DictionaryManager.UpdateValues(result.Values, result.UpdateTime, result.UpdateVersion);
        }
    }
}
