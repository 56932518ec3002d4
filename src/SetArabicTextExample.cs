/*
 * At Start, shows text before and after ArabicFixer.Fix, with both flags off, in the attached UI
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class SetArabicTextExample : MonoBehaviour
{

    public string text;

    void Start()
    {
				GetComponent<Text>().text = "This sentence (wrong display):\n" + text + "\n\nWill appear correctly as:\n" + ArabicFixer.Fix(text, false, false);
    }
}
