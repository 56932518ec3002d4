/*
 * Loads scenes through Session, drives the UI by sending click events or pressing Escape, then
 * runs frames with Session.Run or RunUntil and compares texts, dialogs and stored values. Expected
 * texts are built the way the screens build them: a dictionary lookup, an optional wrap to a
 * width, then Localize. Tests that change shared state (language, stored stars, the signed-in
 * profile, volumes and toggles) put it back in finally blocks or at their end, and most reload
 * main so the next test starts from the main menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityModules.Core;
using UnityModules.DB;
using UnityModules.Network;
using UnityModules.Services;
using Xunit;

public class MenusTests
{
	static string Text(string name) => Game.Find(name).GetComponent<Text>().text;

	/// <summary>
	/// Presses Escape and runs one 0.05 s frame so the scene's key handler sees the press before
	/// the next assertion.
	/// </summary>
	static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Session.Run(0.05f);
	}

	/// <summary>
	/// Text as a screen shows it without wrapping: the dictionary value for the current language,
	/// shaped by Localize.
	/// </summary>
	static string L(string key) => GameManager.Localize(DictionaryManager.Get(key));

	/// <summary>
	/// Text as a wrapped screen shows it: the dictionary value cut into lines of about chars
	/// characters, then shaped; the widths 45 and 35 below match the information panel and the
	/// confirm dialog.
	/// </summary>
	static string Shown(string key, int chars) => GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(DictionaryManager.Get(key), chars));

	[Fact]
	public void MainMenuInfoShareBackKeyAndLogos()
	{
		Session.Load("main");
		var main = Game.Find("MainSceneManager").GetComponent<MainSceneManager>();
		// Only the logo whose object name equals the current language code, such as "tr", is
		// active; every other one is hidden.
		foreach (Transform logo in main.LogosWrapper.transform)
			Assert.Equal(logo.name == DictionaryManager.CurrentLang.ToString(), logo.gameObject.activeSelf);

		Game.Send("InfoButton", "onClick", null);
		Assert.True(Dialogs.EmptyDialog.gameObject.activeSelf);
		Assert.Equal(Shown("game_info", 45), Text("InformationText"));
		Back();
		Assert.False(Dialogs.EmptyDialog.gameObject.activeSelf);
		// After the dialog closes, the information panel is back under the same parent as the main
		// scene manager.
		Assert.Same(main.transform.parent, main.Information.transform.parent);

		// Not signed in to Facebook: the page URL, as the server's texts give it.
		Assert.False(SocialsManager.IsLoggedIn(PlatformType.Facebook));
		Game.Send("ShareButton", "onClick", null);
		Assert.Equal("https://example.com/game-page", Application.lastOpenedURL);

		// Back asks to exit; back again cancels, and the question comes back on the next press.
		Back();
		// The first Back on the bare menu opens the exit question, wrapped at 35 characters.
		Assert.True(Dialogs.ConfirmDialog.gameObject.activeSelf);
		Assert.Equal(Shown("exit_confirmation", 35), Text("ConfirmDialogMessage"));
		Back();
		// Half a second lets the dialog's closing finish before its state is checked; the
		// application must not have started to quit.
		Session.Run(0.5f);
		Assert.False(Dialogs.ConfirmDialog.gameObject.activeSelf);
		Assert.False(Application.isQuitting);
		Back();
		Assert.True(Dialogs.ConfirmDialog.gameObject.activeSelf);
		// The last Back closes the reopened question so the test leaves no dialog showing.
		Back();
		Session.Run(0.5f);
	}

	[Fact]
	public void SettingsStoreVolumesTogglesAndLanguage()
	{
		Session.Load("settings");
		var s = SettingsSceneManager.Instance;
		Assert.Equal("V1.0 (local server)", s.GameVersionText.text);
		float sound = AudioSourcesManager.Instance.SoundsVolume, music = AudioSourcesManager.Instance.MusicVolume;
		bool notifications = GameManager.IsNotificationsEnabled(), tutorials = GameManager.IsTutorialsEnabled();
		Assert.Equal(sound, s.SoundValueSlider.value);
		Assert.Equal(notifications, s.NotificationsToggle.isOn);

		// Each control writes its value to storage at once: the sliders to sound_volume and
		// music_volume, the toggles to notifications and tutorials, and 1.5 is stored unchanged.
		s.SoundValueSlider.value = 1.5f;
		s.MusicValueSlider.value = 0.5f;
		s.NotificationsToggle.isOn = !notifications;
		s.TutorialsToggle.isOn = !tutorials;
		Assert.Equal(1.5f, FloatStorageItem.Get("sound_volume"));
		Assert.Equal(0.5f, FloatStorageItem.Get("music_volume"));
		Assert.Equal(!notifications, BoolStorageItem.Get("notifications"));
		Assert.Equal(!tutorials, BoolStorageItem.Get("tutorials"));
		// The looping background music follows the music volume at once.
		AudioSourceItem background = GameManager.Instance.BackgroundAudioSourceItem;
		// The background source's volume is its played volume times the music volume, e.g.
		// PlayedVolume × 0.5, compared to 4 decimals.
		Assert.Equal(background.PlayedVolume * 0.5f, background.Source.volume, 4);
		// Puts back the volumes and toggles read at the start.
		s.SoundValueSlider.value = sound;
		s.MusicValueSlider.value = music;
		s.NotificationsToggle.isOn = notifications;
		s.TutorialsToggle.isOn = tutorials;

		try
		{
			LanguageSettingToggle[] options = s.LanguagesOptions.ToArray();
			// Turning on the ar option switches the language and leaves it as the only option that
			// is on.
			options.Single(o => o.Value == "ar").Toggle.isOn = true;
			Assert.Equal(DictionaryManager.Language.ar, DictionaryManager.CurrentLang);
			Assert.Equal(new[] { "ar" }, options.Where(o => o.Toggle.isOn).Select(o => o.Value));
			Assert.Equal(L("settings"), s.SettingsWordText.text);
			// The heading is shaped Arabic, so it differs from the raw dictionary text.
			Assert.NotEqual(DictionaryManager.Get("settings"), s.SettingsWordText.text);
			// Leaving fetches the new language's server texts.
			Game.Send("BackButton", "onClick", null);
			Assert.True(Session.RunUntil(() => DictionaryManager.Get("beta_version") == "نسخة الخادم المحلي", 30));
		}
		finally
		{
			// Back to Turkish, with main reloaded so later tests find the main menu.
			DictionaryManager.SetLanguage("tr");
			Session.Load("main");
		}
	}

	[Fact]
	public void PickLevelShowsStarsSavesQueuedProgressAndOpensALevel()
	{
		Session.Load("main");
		// Current stored stars, kept so the finally block can restore them.
		int parliament = IntStorageItem.Get("parliament_level_stars"), bridges = IntStorageItem.Get("bridges_level_stars");
		try
		{
			new IntStorageItem("parliament_level_stars").Set(3).Save();
			new IntStorageItem("bridges_level_stars").Set(0).Save();
			// Two int and two float keys are pushed so the save queue holds more than five
			// entries, which makes leaving the menu send it to the server.
			foreach (string key in new[] { "points", "added_power" }) StorageItemsManager.PushToIntStack(key);
			foreach (string key in new[] { "sound_volume", "music_volume" }) StorageItemsManager.PushToFloatStack(key);
			Assert.True(StorageItemsManager.SaveStackLength() > 5);
			Game.Send("PlayButton", "onClick", null);
			Assert.True(Session.RunUntil(() => SceneManager.GetActiveScene().name == "pick_level", 5));
			// The queue is empty once the server has taken the save; loading the server copy then
			// shows the 3 stars, checked with spaces removed from the JSON.
			Assert.True(Session.RunUntil(() => StorageItemsManager.SaveStackLength() == 0, 30));
			SynchronizerLoadResult saved = null;
			API.SynchronizerLoad(new SynchronizerLoadRequest(), r => saved = r);
			Assert.True(Session.RunUntil(() => saved != null, 30));
			Assert.Contains("\"parliament_level_stars\":3", saved.Value.Replace(" ", ""));

			// Three stored stars make the first three star objects of chapter 1 exist and the
			// fourth not; zero stars show none for chapter 2.
			Assert.Equal(new[] { true, true, true, false }, Stars(1));
			Assert.Equal(new[] { false, false, false, false }, Stars(2));
			Assert.Equal(L("the_bosphorus"), Text("Chapter2Title"));
			Assert.Equal(L("the_bosphorus_time"), Text("Chapter2Time"));

			// A pointer click on chapter 1 shows the loading overlay, which is hidden again once
			// the Parliament scene is active.
			Game.Find("Chapter1Button").GetComponent<EventTrigger>().Raise(EventTriggerType.PointerClick, null);
			Assert.True(PermanentObjects.Instance.Loading.activeSelf);
			Assert.True(Session.RunUntil(() => SceneManager.GetActiveScene().name == "Parliament", 10));
			Assert.False(PermanentObjects.Instance.Loading.activeSelf);
		}
		finally
		{
			new IntStorageItem("parliament_level_stars").Set(parliament).Save();
			new IntStorageItem("bridges_level_stars").Set(bridges).Save();
			Session.Load("main");
		}
	}

	/// <summary>
	/// Looks up Chapter{chapter}Star1 to Star4, e.g. "Chapter1Star3" for Stars(1), and gives true
	/// for each object that exists.
	/// </summary>
	static bool[] Stars(int chapter) =>
		Enumerable.Range(1, 4).Select(i => Game.Find("Chapter" + chapter + "Star" + i) != null).ToArray();

	[Fact]
	public void FiveQueuedChangesStayLocalAndPagesFollowTheScrollStops()
	{
		Session.Load("pick_level");
		// Flushes the queue first if it holds more than five entries, so the loop below can fill
		// it to exactly five.
		if (StorageItemsManager.SaveStackLength() > 5) StatusLoaderManager.SaveStatusToServer();
		Assert.True(Session.RunUntil(() => StorageItemsManager.SaveStackLength() <= 5, 30));
		string[] ints = { "points", "added_power", "parliament_level_stars", "bridges_level_stars" };
		// Pushes the four int keys, then sound_volume at i = 4 and music_volume after that,
		// stopping as soon as five entries are queued.
		for (int i = 0; StorageItemsManager.SaveStackLength() < 5; i++)
		{
			if (i < ints.Length) StorageItemsManager.PushToIntStack(ints[i]);
			else StorageItemsManager.PushToFloatStack(i == ints.Length ? "sound_volume" : "music_volume");
		}
		// With exactly five queued, a save request sends nothing and the queue is still five after
		// half a second.
		StatusLoaderManager.SaveStatusToServer();
		Session.Run(0.5f);
		Assert.Equal(5, StorageItemsManager.SaveStackLength());

		// Four cards of 400 in 800: three stops, one page dot each, buttons at the ends disabled.
		var snap = Game.Find("Chapters").GetComponent<MyScrollSnap>();
		Assert.Equal(3, snap.PagesLU.Count);
		// Calculated again, the stops keep one page dot each.
		snap.CalculateChildrenPositions();
		Session.Run(0.05f);
		Assert.Equal(3, snap.PagesLU.Count);
		Assert.Equal(3, Game.Find("Paginator").transform.childCount);
		Assert.False(snap.PrevButton.interactable);
		// Three clicks from the first page reach index 2, the last stop; the third click does not
		// go past it.
		Game.Send("NextButton", "onClick", null);
		Game.Send("NextButton", "onClick", null);
		Game.Send("NextButton", "onClick", null);
		Assert.Equal(2, snap.CurrentPageIndex);
		Assert.Equal(new[] { false, false, true }, snap.PagesLU.Select(p => p.interactable));
		Assert.False(snap.NextButton.interactable);
		// After two seconds of easing, the first card sits at -800, two 400-wide steps from the
		// start.
		Session.Run(2);
		Assert.Equal(-800f, snap.transform.GetChild(0).localPosition.x, 1);
	}

	[Fact]
	public void ProfileShowsNameAvatarAndCountsPointsUp()
	{
		Session.Load("main");
		var profile = PlayerProfileUI.Instance;
		string name = Player.DataStorage.GetString("DisplayName"), avatar = Player.Avatar;
		try
		{
			// The avatar URL is the server's base with /api/ replaced by a file path; the sprite
			// appears once the image has downloaded.
			Player.OnLogin(new LoginResult { PlayerID = Player.Id.ToString(), DisplayName = "Tester", Avatar = Server.Url.Replace("/api/", "/file/news_en.png") });
			Assert.Equal("Tester", profile.PlayerName.text);
			Assert.True(Session.RunUntil(() => profile.Avatar.sprite != null, 30));
		}
		finally
		{
			// Logs back in with the name and avatar read before the change.
			Player.OnLogin(new LoginResult { PlayerID = Player.Id.ToString(), DisplayName = name, Avatar = avatar });
		}

		// The points label counts up rather than jumping: past the old value within 1 s but still
		// below the full 500 added, then exactly at it within 10 s.
		int before = int.Parse(profile.Points.text);
		StoreManager.GetPurchasableVirtualItem("package1").Give();
		Assert.True(Session.RunUntil(() => int.Parse(profile.Points.text) > before, 1));
		Assert.True(int.Parse(profile.Points.text) < before + 500);
		Assert.True(Session.RunUntil(() => profile.Points.text == (before + 500).ToString(), 10));
	}

	[Fact]
	public void DialogsRunTheirCallbacksOnceThroughTheirButtons()
	{
		Session.Load("main");
		int closed = 0, accepted = 0, cancelled = 0;
		// The fluent setters chain into Show; a second Show and OK without setting OnClosed again
		// leaves closed at 1, so the callback runs only for the first closing.
		Dialogs.InfoDialog.SetText("info").SetHeader("head").OnClosed(() => closed++).Show();
		Assert.Equal("head", Text("InfoDialogHeader"));
		Assert.Equal(L("ok"), Text("InfoDialogOKLabel"));
		Dialogs.InfoDialog.OKButton.onClick.Invoke();
		Session.Run(0.5f);
		Assert.False(Dialogs.InfoDialog.gameObject.activeSelf);
		Dialogs.InfoDialog.Show();
		Dialogs.InfoDialog.OKButton.onClick.Invoke();
		Session.Run(0.5f);
		Assert.Equal(1, closed);

		Dialogs.ConfirmDialog.SetText("sure?").SetOKButtonText("yes").OnAccepted(() => accepted++)
			.OnCanceled(() => cancelled++).OnClosed(() => closed++).Show();
		Assert.Equal("yes", Text("ConfirmDialogOKLabel"));
		Dialogs.ConfirmDialog.OKButton.onClick.Invoke();
		Session.Run(0.5f);
		// OK runs the accept callback and the close callback but not the cancel one: accepted 1,
		// cancelled 0, closed 1 + 1 = 2.
		Assert.Equal((1, 0, 2), (accepted, cancelled, closed));

		// With a 2 s duration the notification is still up at 1.5 s and gone by 2.5 s, and its
		// closing counts once more, making 3.
		Dialogs.Notification.SetText("note").SetDuration(2).OnClosed(() => closed++).Show();
		Session.Run(1.5f);
		Assert.True(Dialogs.Notification.gameObject.activeSelf);
		Session.Run(1f);
		Assert.False(Dialogs.Notification.gameObject.activeSelf);
		Assert.Equal(3, closed);
	}

	[Fact]
	public void BackKeyClosesConfirmThenInfoThenEmptyAndSkipsDialogsWithoutCloseButton()
	{
		Session.Load("main");
		// The child shown inside the empty dialog is hidden together with it.
		var child = new GameObject("Child", typeof(RectTransform));
		Dialogs.EmptyDialog.AddChild(child).Show();
		Dialogs.InfoDialog.SetText("info").Show();
		Dialogs.ConfirmDialog.SetText("confirm").Show();
		// Each Back closes only the topmost dialog, confirm, then info, then empty; the
		// half-second runs let each closing finish.
		Back();
		Session.Run(0.5f);
		Assert.False(Dialogs.ConfirmDialog.gameObject.activeSelf);
		Assert.True(Dialogs.InfoDialog.gameObject.activeSelf);
		Back();
		Session.Run(0.5f);
		Assert.False(Dialogs.InfoDialog.gameObject.activeSelf);
		Back();
		Assert.False(Dialogs.EmptyDialog.gameObject.activeSelf);
		Assert.False(child.activeSelf);
		Object.Destroy(child);

		// A dialog whose close button is hidden does not take the back key: the scene's handler does.
		Dialogs.InfoDialog.SetText("info").HideCloseButton();
		Dialogs.InfoDialog.Show();
		Back();
		Assert.True(Dialogs.ConfirmDialog.gameObject.activeSelf);
		Back();
		Session.Run(0.5f);
		Dialogs.InfoDialog.OKButton.onClick.Invoke();
		Session.Run(0.5f);
		Assert.True(Dialogs.InfoDialog.CloseButton.activeSelf);
	}

	[Fact]
	public void ArabicMainMenuIsShapedAndWrapped()
	{
		// Boots first so the language is switched before the main scene loads and builds its
		// texts.
		Session.Boot();
		try
		{
			DictionaryManager.SetLanguage("ar");
			Session.Load("main");
			Assert.True(Game.Find("ar").activeSelf);
			Assert.Equal(L("beta_version"), Text("BetaVersion"));
			Game.Send("InfoButton", "onClick", null);
			string info = Text("InformationText");
			Assert.Contains("\n", info);
			// Wrapping adds a newline, and shaping leaves no base Arabic letter between U+0627 and
			// U+0649: all are replaced by presentation forms.
			Assert.DoesNotContain(info, c => c >= '\u0627' && c <= '\u0649');
			Back();
		}
		finally
		{
			DictionaryManager.SetLanguage("tr");
			Session.Load("main");
		}
	}

	[Fact]
	public void SoundPoolGivesNullWhileEverySourceIsBusy()
	{
		Session.Boot();
		var clip = new AudioClip { length = 0.5f };
		// Plays the half-second clip until the pool answers null, at most 20 times, so every
		// source is busy.
		for (int i = 0; i < 20 && AudioSourcesManager.Instance.PlaySound(clip) != null; i++) { }
		Assert.Null(AudioSourcesManager.Instance.PlaySound(clip));
		// After 0.6 s the 0.5 s clips have ended, so a source is free; its volume is the 0.5 scale
		// times SoundsVolume, and a null clip gives null.
		Session.Run(0.6f);
		AudioSourceItem item = AudioSourcesManager.Instance.PlaySound(clip, 0.5f);
		Assert.Equal(0.5f * AudioSourcesManager.Instance.SoundsVolume, item.Source.volume, 4);
		Assert.Null(AudioSourcesManager.Instance.PlaySound(null));
		// Restart plays a paused or a stopped source from the beginning.
		Session.Run(0.2f);
		// 0.2 s into the clip, Pause then Restart plays it again from time 0; Stop then Restart
		// plays it again as well.
		item.Pause();
		item.Restart();
		Assert.True(item.Source.isPlaying);
		Assert.Equal(0f, item.Source.time, 2);
		item.Stop();
		item.Restart();
		Assert.True(item.Source.isPlaying);
	}
}
