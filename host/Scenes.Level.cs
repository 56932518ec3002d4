/*
 * Builds what both levels share: the level manager with its HUD, compass and particle prefabs,
 * pause menu, information, news, finish and continue screens and tutorial. Each button is wired
 * through Click to a manager or panel method. Panels meant to open later are made inactive. The
 * level then sets its own fields on the returned manager and on its FinishUI, such as InfoKey and
 * NextLevelName, and calls FinishSide for each side of the finish screen and MainCamera for its
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

// The parts both levels share: the scene manager's common fields (GameSceneManager), the finish and
// continue screens, pause menu, news, added power, tutorial, compasses, particles and the camera.
public static partial class Scenes
{
	// Creates the level's manager (named `name`, so `send NAME METHOD` reaches it) and every
	// GameSceneManager field; FinishUI is a TFinish whose level-only fields the level sets.
	static T LevelCommon<T, TFinish>(string name, Transform canvas) where T : GameSceneManager where TFinish : GameFinishUI
	{
		T manager = new GameObject(name).AddComponent<T>();

		// The compass prefab holds an Animation, an image and a text label.
		var compasses = Ui<CompassManager>("CompassManager", canvas);
		compasses.Model = EngineLoop.Prefab(root =>
		{
			root.name = "Compass";
			root.AddComponent<RectTransform>();
			CompassUI compass = root.AddComponent<CompassUI>();
			compass.Anim = root.AddComponent<Animation>();
			compass.Image = Ui<Image>("CompassImage", root.transform);
			compass.CompassText = Label("CompassText", root.transform);
		}).GetComponent<CompassUI>();

		var particles = new GameObject("ParticleSystemManager").AddComponent<ParticleSystemManager>();
		particles.Entities = new System.Collections.Generic.List<ParticleSystemEntity>();
		// Six effects; each becomes a prefab registered by name in particles.Entities.
		foreach (string effect in new[] { "Explosion", "Shrapnel", "Smoke", "Fire", "Magic", "Dust" })
		{
			// Only Smoke and Fire loop. For example, "Explosion" gives oneShot true, so loop is
			// false, while "Fire" gives oneShot false and loops. Every effect lasts 2 seconds.
			bool oneShot = effect != "Smoke" && effect != "Fire";
			ParticleSystem model = EngineLoop.Prefab(root =>
			{
				root.name = effect;
				ParticleSystem ps = root.AddComponent<ParticleSystem>();
				ps.loop = !oneShot;
				ps.duration = 2f;
			}).GetComponent<ParticleSystem>();
			particles.Entities.Add(new ParticleSystemEntity { Name = effect, Particles = model });
		}

		manager.TutorialDestination = Ui("TutorialDestination", canvas).GetComponent<RectTransform>();
		manager.HurtEffect = Ui<Animation>("HurtEffect", canvas);

		manager.BlockingPanel = Ui("BlockingPanel", canvas);
		// Tapping PauseButton calls manager.PauseButtonClick.
		manager.PauseButton = Click("PauseButton", canvas, manager.PauseButtonClick).gameObject;

		// The parliament level later adds its points labels and timer into this same container,
		// beside the ad button.
		manager.GameStatusIcons = Ui("GameStatusIcons", canvas);
		Button ad = Click("RewardedAdButton", manager.GameStatusIcons.transform, manager.ShowRewardedAd);
		// This button calls ShowRewardedAd and also carries a RewardedAdButton component.
		ad.gameObject.AddComponent<RewardedAdButton>();

		manager.NewsTV = Ui<NewsTVScript>("NewsTV", canvas);
		// The Button on NewsTV opens the news dialog. Off, on and logo are three child images.
		manager.NewsTV.gameObject.AddComponent<Button>().onClick.AddListener(manager.ShowNewsDialog);
		manager.NewsTV.TurnedOff = Ui<Image>("NewsTVOff", manager.NewsTV.transform);
		manager.NewsTV.TurnedOn = Ui<Image>("NewsTVOn", manager.NewsTV.transform);
		manager.NewsTV.ChannelLogo = Ui<Image>("NewsTVChannelLogo", manager.NewsTV.transform);

		GamePlayAddedPower power = Ui<GamePlayAddedPower>("AddedPower", canvas);
		// The power is tapped directly on its object. It is stored as manager.Punch.
		power.gameObject.AddComponent<Button>().onClick.AddListener(power.UseAddedPower);
		power.ProgressBar = Ui<Image>("AddedPowerProgress", power.transform);
		power.Disabled = Ui("AddedPowerDisabled", power.transform);
		power.Enabled = Ui("AddedPowerEnabled", power.transform);
		manager.Punch = power;

		// Shown inside the kept EmptyDialog, so they start hidden here.
		manager.PauseMenu = Ui("PauseMenu", canvas, false);
		Transform pause = manager.PauseMenu.transform;
		Click("PauseResume", pause, manager.ClosePausePanel);
		Click("PauseRestart", pause, manager.Reload);
		Click("PauseMain", pause, manager.GoToMain);
		Click("PauseInformation", pause, manager.ShowInformation);
		Click("PauseShare", pause, manager.ShareScreenShotOnFacebook);

		// InfoKey is not set here; each level sets it after LevelCommon returns.
		manager.Information = Ui<GameSceneInformation>("Information", canvas, false);
		manager.Information.InformationText = Label("InformationText", manager.Information.transform);

		BreakingNewsPanel news = Ui<BreakingNewsPanel>("BreakingNewsPanel", canvas, false);
		news.ChannelLogoImage = Ui<Image>("NewsPanelChannelLogo", news.transform);
		news.ImageWrapper = Ui("NewsPanelImageWrapper", news.transform);
		news.Image = Ui<Image>("NewsPanelImage", news.ImageWrapper.transform);
		news.Text = Label("NewsPanelText", news.transform);
		news.NextButton = Click("NewsPanelNext", news.transform, news.Next);
		news.PrevButton = Click("NewsPanelPrev", news.transform, news.Prev);
		news.BreakingNewsWords = Ui("BreakingNewsWords", news.transform);
		// One child per language code (en, tr, ar) under BreakingNewsWords.
		foreach (string lang in new[] { "en", "tr", "ar" }) Ui(lang, news.BreakingNewsWords.transform);
		manager.BreakingNewsPanel = news;

		// Win and Lose are empty containers that the level fills afterwards through FinishSide and
		// its own labels.
		TFinish finish = Ui<TFinish>("FinishUI", canvas, false);
		finish.Win = Ui("FinishWin", finish.transform);
		finish.Lose = Ui("FinishLose", finish.transform);
		finish.WinningParticles = Ui("WinningParticles", finish.transform);
		// FinishContinue calls ShowContinue on the finish screen, which has its ContinueUI linked
		// through finish.Continue below.
		Click("FinishContinue", finish.transform, finish.ShowContinue);
		Click("FinishRestart", finish.transform, manager.Reload);
		Click("FinishMain", finish.transform, manager.GoToMain);
		Click("FinishShare", finish.transform, manager.ShareScreenShotOnFacebook);
		manager.FinishUI = finish;

		ContinueUI next = Ui<ContinueUI>("ContinueUI", canvas, false);
		next.ContinueText = Label("ContinueText", next.transform);
		Click("ContinueNext", next.transform, next.GoToNextLevel);
		next.RewardedAdWrapper = Ui("ContinueRewardedAd", next.transform);
		next.RewaredContinueText = Label("ContinueRewardedText", next.RewardedAdWrapper.transform);
		// The video button lives inside the RewardedAdWrapper, so hiding the wrapper hides the
		// button too.
		Click("ContinueWithVideo", next.RewardedAdWrapper.transform, next.ContinueWithVideo);
		finish.Continue = next;

		// Its Awake hides it and sets UITutorial.Instance, so it starts active.
		UITutorial tutorial = Ui<UITutorial>("UITutorial", canvas);
		// Image, text and an animated pointer.
		tutorial.Image = Ui<Image>("TutorialImage", tutorial.transform);
		tutorial.Text = Label("TutorialText", tutorial.transform);
		tutorial.Pointer = Ui<Animator>("TutorialPointer", tutorial.transform);

		return manager;
	}

	// One side (Win or Lose) of a level's finish screen: its percent text, the 0..100 slider and the
	// rewarded-ad offer.
	static (Text, Slider, GameObject) FinishSide(string side, GameObject parent, UnityEngine.Events.UnityAction showAd)
	{
		// Names are prefixed with the side, for example WinProgressPercent or
		// LoseRewardedAdButton, so `send` can reach each one.
		Text percent = Label(side + "ProgressPercent", parent.transform);
		Slider slider = Ui<Slider>(side + "ProgressSlider", parent.transform);
		slider.maxValue = 100;
		GameObject ad = Ui(side + "RewardedAd", parent.transform);
		// The ad button is a child of the wrapper that is returned, so the finish screen can hide
		// the button and its wrapper together.
		Click(side + "RewardedAdButton", ad.transform, showAd);
		return (percent, slider, ad);
	}

	// The level's camera: tagged MainCamera (Camera.main), with CameraShake; the level adds its
	// own camera script.
	static Camera MainCamera(Vector3 position, Vector3 euler, bool orthographic)
	{
		var go = new GameObject("MainCamera");
		go.tag = "MainCamera";
		go.transform.position = position;
		// Bosphorus passes zero angles and then aims with LookAt; Parliament copies the angles of
		// its hidden view camera.
		go.transform.eulerAngles = euler;
		Camera camera = go.AddComponent<Camera>();
		// Parliament asks for an orthographic camera, Bosphorus for a perspective one.
		camera.orthographic = orthographic;
		go.AddComponent<CameraShake>();
		return camera;
	}
}
