/*
 * On Awake, fills the Text component with the localized dictionary entry for Key, wrapped to
 * CharsPerLine first unless that is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDictionaryText : MonoBehaviour
{
    public string Key;
    Text Text;
    public int CharsPerLine;

    void Awake()
    {
        Text = GetComponent<Text>();
        if (!string.IsNullOrEmpty(Key))
        {
            if (CharsPerLine == 0)
            {
                Text.text = GameManager.Localize(DictionaryManager.Get(Key));
            }
            else
            {
                Text.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(DictionaryManager.Get(Key), CharsPerLine));
            }
        }
    }
}
