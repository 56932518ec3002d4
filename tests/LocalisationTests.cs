using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalisationTests
{
	[Fact]
	public void ServerTextsOverrideBuiltInOnesAndOnlyArabicIsWrappedAndShaped()
	{
		Session.Boot();
		Assert.Equal("Yerel sunucudan bir test mesajı", DictionaryManager.Get("test_message", "tr"));
		DictionaryManager.SetValue("test_message", DictionaryManager.Language.tr, "built-in", true);
		Assert.Equal("Yerel sunucudan bir test mesajı", DictionaryManager.Get("test_message", "tr"));
		Assert.Equal(DictionaryManager.Get("ok", "tr"), DictionaryManager.Get("ok", "xx"));
		Assert.Equal("", DictionaryManager.Get("no_such_key"));
		// A code that names no language leaves the chosen one.
		DictionaryManager.Language lang = DictionaryManager.CurrentLang;
		try
		{
			DictionaryManager.SetLanguage("en");
			DictionaryManager.SetLanguage("xx");
			Assert.Equal(DictionaryManager.Language.en, DictionaryManager.CurrentLang);
		}
		finally { DictionaryManager.SetLanguage(lang.ToString()); }

		Assert.Equal("ab cd \nef", GameManager.SplitIntoLines("ab cd ef", 3));
		Assert.Equal("abcdef", GameManager.SplitIntoLines("abcdef", 2));
		Assert.Equal("ab cd ef", GameManager.SplitIntoLinesIfNeeded("ab cd ef", 3));
		Assert.Equal("Tamam", GameManager.Localize("Tamam"));
		// Isolated, initial, medial and final forms, lam-alef joined to the letter before it, in display order.
		Assert.Equal("\uFEE1\uFEFC\uFEB3 \uFE96\uFEF4\uFE91", GameManager.Localize("بيت سلام"));
		// The vendor script drops the marks and writes Hindu digits.
		var go = new GameObject("FixedText", typeof(RectTransform));
		go.AddComponent<Text>();
		go.SetActive(false);
		var fix = go.AddComponent<FixGUITextCS>();
		fix.text = "بَيت 2017";
		fix.tashkeel = false;
		go.SetActive(true);
		Session.Run(0.05f);
		Assert.Equal("\u0662\u0660\u0661\u0667 \uFE96\uFEF4\uFE91", go.GetComponent<Text>().text);
		Object.Destroy(go);
	}
}
