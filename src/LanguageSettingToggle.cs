using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One language option on the settings screen; Value is the language code (en, tr or ar).
/// </summary>
public class LanguageSettingToggle : MonoBehaviour
{
    public string Value;
    public Toggle Toggle;

    void Start()
    {
        SettingsSceneManager.Instance.RegisterLanguageOption(this);
        // The current language is shown before listening, so showing it changes nothing.
        Toggle.isOn = DictionaryManager.CurrentLang.ToString() == Value;
        Toggle.onValueChanged.AddListener(OnValueChanged);
    }

    /// <summary>
    /// Only turning on acts: the settings screen turns the other options off.
    /// </summary>
    void OnValueChanged(bool IsOn)
    {
        if (IsOn)
        {
            DictionaryManager.SetLanguage(Value);
            SettingsSceneManager.Instance.LanguageChanged(Value);
        }
    }
}
