// The settings and pick level scenes.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Settings()
	{
		Transform screen = Canvas("SettingsCanvas");
		var settings = Ui<SettingsSceneManager>("SettingsSceneManager", screen);
		settings.GameVersionText = Label("GameVersion", screen);
		settings.SettingsWordText = Label("SettingsWord", screen, "settings");
		settings.LanguageWordText = Label("LanguageWord", screen, "language");
		settings.SoundValueSlider = Ui<Slider>("SoundSlider", screen);
		settings.MusicValueSlider = Ui<Slider>("MusicSlider", screen);
		settings.NotificationsToggle = Ui<Toggle>("NotificationsToggle", screen);
		settings.TutorialsToggle = Ui<Toggle>("TutorialsToggle", screen);
		foreach (string lang in new[] { "en", "tr", "ar" })
		{
			// One option per language: Value is the code, and Toggle is added on the same object.
			var option = Ui<LanguageSettingToggle>("Language_" + lang, screen);
			option.Value = lang;
			option.Toggle = option.gameObject.AddComponent<Toggle>();
		}
		Click("BackButton", screen, settings.GoToMain);
	}

	static void PickLevel()
	{
		Transform screen = Canvas("PickLevelCanvas");
		var manager = Ui<PicklevelSceneManager>("PicklevelSceneManager", screen);

		// Four cards of 400 in a viewport of 800: three scroll stops.
		var scroll = Ui<ScrollRect>("Chapters", screen);
		((RectTransform)scroll.transform).sizeDelta = new Vector2(800, 400);
		// ScrollRect moves only the RectTransform set as its content, so the Content child must be
		// assigned below.
		var content = (RectTransform)Ui("Content", scroll.transform).transform;
		content.sizeDelta = new Vector2(1600, 400);
		scroll.content = content;
		// The Next and Prev buttons are made with no listener here and handed to MyScrollSnap.
		var snap = scroll.gameObject.AddComponent<MyScrollSnap>();
		snap.NextButton = Click("NextButton", screen);
		snap.PrevButton = Click("PrevButton", screen);
		snap.PaginatorGameObject = Ui("Paginator", screen);
		// The paginator page is a 20 by 20 button prefab.
		snap.PaginatorItem = EngineLoop.Prefab(root =>
		{
			root.name = "Page";
			((RectTransform)root.AddComponent<Button>().transform).sizeDelta = new Vector2(20, 20);
		}).GetComponent<Button>();

		// Chapters 1 and 2 open a level and show stars from their key. Chapters 3 and 4 pass null
		// for both, so they have no stars key and a click does nothing.
		Chapter(content, 1, "the_parliament", "parliament_level_stars", manager.GoToParliament);
		Chapter(content, 2, "the_bosphorus", "bridges_level_stars", manager.GoToBosphorous);
		Chapter(content, 3, "the_president", null, null);
		Chapter(content, 4, "people_victory", null, null);
		Click("BackButton", screen, manager.GoToMain);
	}

	// A chapter card; one without a stars key or level has no stars and opens nothing.
	static void Chapter(Transform parent, int number, string titleKey, string starsKey, UnityEngine.Events.UnityAction open)
	{
		// Every child name carries the chapter number, such as Chapter2Button, so each stays
		// unique for Game.Find.
		var item = Ui<PickLevelItem>("Chapter" + number, parent);
		item.ChapterNumber = number;
		item.ChapterTitleKey = titleKey;
		item.StarsCountKey = starsKey;
		item.Button = Ui<Button>("Chapter" + number + "Button", item.transform);
		item.ChapterTitleText = Label("Chapter" + number + "Title", item.transform);
		item.ChapterIndexText = Label("Chapter" + number + "Index", item.transform);
		item.ChapterTimeText = Label("Chapter" + number + "Time", item.transform);
		// A fresh event is always set, so OnClick is never null even when open is null.
		item.OnClick = new UnityEngine.Events.UnityEvent();
		if (open != null) item.OnClick.AddListener(open);
		// Four star objects, Star1 to Star4.
		item.Star1 = Ui("Chapter" + number + "Star1", item.transform);
		item.Star2 = Ui("Chapter" + number + "Star2", item.transform);
		item.Star3 = Ui("Chapter" + number + "Star3", item.transform);
		item.Star4 = Ui("Chapter" + number + "Star4", item.transform);
	}
}
