// The project's scenes, prefabs and settings, as the engine's player would load them from the
// project's files: each scene holds the objects, components and the few inspector values the
// scripts need; every other reference is filled by the engine's blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityModules;

public static partial class Scenes
{
	public static void RegisterLayers()
	{
		BosphorusLayers();
	}

	public static void RegisterPrefabs()
	{
		// The prefab is built by the callback, and its root takes the resource key as its name.
		Resources.Register("UnityModules", EngineLoop.Prefab(root =>
		{
			root.name = "UnityModules";
			root.AddComponent<UnityModulesManager>();
		}));
		BosphorusPrefabs();
	}

	public static void RegisterScenes()
	{
		// Game.FirstScene opens the splash; the other scenes are registered under the literal
		// strings that loaders must request.
		EngineLoop.RegisterScene(Game.FirstScene, Splash);
		EngineLoop.RegisterScene("main", MainMenu);
		EngineLoop.RegisterScene("settings", Settings);
		EngineLoop.RegisterScene("pick_level", PickLevel);
		EngineLoop.RegisterScene("market", Market);
		EngineLoop.RegisterScene("Parliament", Parliament);
		EngineLoop.RegisterScene("Bosphorous", Bosphorous);
	}

	// UI building blocks.
	static GameObject Ui(string name, Transform parent = null, bool active = true)
	{
		// A RectTransform is given from the start so every object built here can be laid out as
		// UI.
		var go = new GameObject(name, typeof(RectTransform));
		// Without a parent the object stays at the scene root.
		if (parent != null) go.transform.SetParent(parent);
		// Objects built inactive, such as Loading, the dialogs and Information, stay hidden until
		// a script activates them.
		go.SetActive(active);
		return go;
	}

	static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Ui(name, parent, active).AddComponent<T>();
	}

	static Text Label(string name, Transform parent, string key = null)
	{
		Text t = Ui<Text>(name, parent);
		// Only labels given a key get a UIDictionaryText; any other label's text is left for
		// scripts to set.
		if (key != null) t.gameObject.AddComponent<UIDictionaryText>().Key = key;
		return t;
	}

	static Button Click(string name, Transform parent, params UnityAction[] onClick)
	{
		Button b = Ui<Button>(name, parent);
		// Each button carries a child label named after it plus "Label".
		Label(name + "Label", b.transform);
		// Listeners are added in the order given, so each one runs before the next on a click.
		foreach (UnityAction a in onClick) b.onClick.AddListener(a);
		return b;
	}

	static Transform Canvas(string name, Transform parent = null)
	{
		return Ui<Canvas>(name, parent).transform;
	}

	// The first scene: the kept objects (GameManager, PermanentObjects with the dialogs) and the
	// loading screen.
	static void Splash()
	{
		// AddComponent on an active object runs the component's Awake at once, so these Awakes run
		// in the listed order.
		var manager = new GameObject("GameManager");
		manager.AddComponent<GameInitializer>();
		manager.AddComponent<GameManager>();
		manager.AddComponent<SceneLoader>();
		manager.AddComponent<AudioSourcesManager>();
		manager.AddComponent<FilesManager>();
		manager.AddComponent<AdsManager>();

		var permanent = new GameObject("PermanentObjects").AddComponent<PermanentObjects>();
		// The permanent canvas is a child of PermanentObjects, so the dialogs and Loading sit
		// under that root.
		Transform canvas = Canvas("PermanentCanvas", permanent.transform);
		permanent.AudioClips = new GameObject("AudioClips").AddComponent<PermanentAudioClips>();
		// AudioClips is built at the root and then moved under PermanentObjects.
		permanent.AudioClips.transform.SetParent(permanent.transform);
		permanent.Loading = Ui("Loading", canvas, false);
		Dialogs dialogs = permanent.gameObject.AddComponent<Dialogs>();
		dialogs._InfoDialog = Dialog<InfoDialog>("InfoDialog", canvas);
		dialogs._ConfirmDialog = Dialog<ConfirmDialog>("ConfirmDialog", canvas);
		dialogs._EmptyDialog = Dialog<EmptyDialog>("EmptyDialog", canvas);
		dialogs._Notification = Dialog<NotificationDialog>("Notification", canvas);
		dialogs._BreakingNewsNotification = Dialog<BreakingNewsNotification>("BreakingNewsNotification", canvas);

		// The splash canvas has no parent, unlike the permanent one.
		Transform screen = Canvas("SplashCanvas");
		var splash = Ui<SplashSceneManager>("SplashSceneManager", screen);
		splash.CopyRights = Label("CopyRights", screen);
		splash.LoadingStatus = Label("LoadingStatus", screen);
		var progress = Ui<GameLoadingProgressManager>("LoadingProgress", screen);
		progress.ProgressSlider = Ui<Slider>("ProgressSlider", progress.transform);
		// The slider counts in percent, so a value of 50 fills half of it.
		progress.ProgressSlider.maxValue = 100;
		progress.ProgressPercentText = Label("ProgressPercent", progress.transform);
	}

	// A dialog starts hidden; its buttons call the dialog as the prefab's buttons do.
	static T Dialog<T>(string name, Transform parent) where T : Dialog
	{
		// Built inactive, so every dialog starts hidden.
		T d = Ui<T>(name, parent, false);
		// The message, children and buttons all sit under this animated panel.
		d.Anim = Ui<Animation>(name + "Panel", d.transform);
		Transform panel = d.Anim.transform;
		d.Message = Label(name + "Message", panel);
		d.Children = Ui(name + "Children", panel, false);
		// These checks are independent, so a dialog type that matches several of them gets every
		// matching part.
		if (d is BoxDialog box)
		{
			box.Header = Label(name + "Header", panel);
			// The close control is a bare object with no Button attached here.
			box.CloseButton = Ui(name + "Close", panel);
		}
		if (d is InfoDialog info)
		{
			info.OKButton = Click(name + "OK", panel, info.AnimateThenHide);
		}
		if (d is ConfirmDialog confirm)
		{
			// Accept or Cancel runs first and the hide animation second, because Click adds
			// listeners in order.
			confirm.OKButton = Click(name + "OK", panel, confirm.Accept, confirm.AnimateThenHide);
			confirm.CancelButton = Click(name + "Cancel", panel, confirm.Cancel, confirm.AnimateThenHide);
		}
		return d;
	}

	static PlayerProfileUI Profile(Transform parent)
	{
		var profile = Ui<PlayerProfileUI>("PlayerProfile", parent);
		profile.Avatar = Ui<Image>("Avatar", profile.transform);
		profile.PlayerName = Label("PlayerName", profile.transform);
		profile.Points = Label("Points", profile.transform);
		// Points reads 0 until a script sets it.
		profile.Points.text = "0";
		return profile;
	}

	static void MainMenu()
	{
		Transform screen = Canvas("MainCanvas");
		var main = Ui<MainSceneManager>("MainSceneManager", screen);
		// The main scene keeps the button's object, not the Button component.
		main.FacebookButton = Click("FacebookButton", screen, main.LoginWithFacebook).gameObject;
		main.Information = Ui("Information", screen, false);
		main.InformationText = Label("InformationText", main.Information.transform);
		main.LogosWrapper = Ui("Logos", screen);
		// Logos gets one child for each language code: en, tr and ar.
		foreach (string lang in new[] { "en", "tr", "ar" }) Ui(lang, main.LogosWrapper.transform);
		// The profile is not stored; the component holds its own parts.
		Profile(screen);
		Click("InfoButton", screen, main.ClickedOnInfo);
		Click("ShareButton", screen, main.ClickedOnShare);
		Click("PlayButton", screen, main.GoToPickLevel);
		Click("SettingsButton", screen, main.GoToSettings);
		Click("StoreButton", screen, main.GoToMarket);
		// The version label is filled from the dictionary through its key.
		Label("BetaVersion", screen, "beta_version");
	}
}
