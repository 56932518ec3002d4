/*
 * At Start, writes ArabicFixer.Fix of text, with the tashkeel and hinduNumbers flags, into the
 * attached UI Text.
 */
using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;

public class FixGUITextCS : MonoBehaviour
{
    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    void Start()
    {
        GetComponent<Text> ().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }
}
