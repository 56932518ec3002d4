using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityModules.Core;
using Xunit;

public class ParliamentTests : IDisposable
{
	readonly bool tutorials;
	public ParliamentTests() { Session.Boot(); tutorials = GameManager.IsTutorialsEnabled(); }
	public void Dispose() { GameManager.TutorialsEnabledSet(tutorials); }

	static ParliamentSceneManager Level => ParliamentSceneManager.Instance;
	static InventoryItem AddedPower => FailedCoupStoreManager.AddedPower.Inventory;

	static void Click(string button) => Game.Find(button).GetComponent<Button>().onClick.Invoke();
	static string Text(string name) => Game.Find(name).GetComponent<Text>().text;
	static bool Shown(string name) => Game.Find(name) != null;
	static void Tap(ParliamentHitPoint point) => Game.Send(point.name + "Trigger", "OnMouseDown", null);
	static float Health(ParliamentHitPoint point) => point.Health.GetCurrentHealth();
	static ParliamentHitPoint Point(int n) => Game.Find("HitPoint" + n).GetComponent<ParliamentHitPoint>();

	// Long waits run in quarter-second frames: the level's timers are coroutines, and the bomb
	// still ends its fall on its target.
	const float Quick = 0.25f;

	// Loads the level and runs its intro: the plane's first strike, the camera's return, then play.
	static void Play()
	{
		Session.Load("Parliament");
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayStarted, 30, Quick), "the intro did not end");
	}

	// Play, then the heal tutorial's tap on the struck point.
	static ParliamentHitPoint PlayPastTutorial()
	{
		Play();
		ParliamentHitPoint first = ParliamentHitPointsManager.Instance.LastHitPoint;
		Tap(first);
		Assert.False(Level.IsShowingTutorial);
		return first;
	}

	// Taps the point every 0.1 s (the heal rate limit) until it is healed.
	static void HealByTaps(ParliamentHitPoint point)
	{
		Assert.True(Session.RunUntil(() => { Tap(point); Session.Run(0.05f); return !point.Health.IsInteractive; }, 10, 0.05f));
	}

	static int Seconds(string timer) => int.Parse(timer.Substring(0, 2)) * 60 + int.Parse(timer.Substring(3, 2));

	static void WithDuration(string minutes, Action test)
	{
		GameSettingEntity duration = GameSettings.Entities["PARLIAMENT_DURATION"];
		string kept = duration.Get();
		duration.Set(minutes);
		try { test(); }
		finally { duration.Set(kept); }
	}

	[Fact]
	public void TheIntroEndsInPlayAndTheTutorialWaitsForAHealTap()
	{
		GameManager.TutorialsEnabledSet(true);
		Session.Load("Parliament");
		// Restarted before the first bomb falls, the level leaves no handler on the old camera.
		ParliamentSceneManager old = Level;
		old.Reload();
		Assert.True(Session.RunUntil(() => Level != null && Level != old, 2));
		Assert.False(Session.HoldsDestroyed(ParliamentAirPlane.OnAirplaneBombFired));
		Assert.True(Shown("BlockingPanel"));
		Assert.False(Shown("PauseButton"));
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayStarted, 30, Quick));

		Assert.Equal(1, Level.HitPointsCount);
		Assert.Same(Point(1), ParliamentHitPointsManager.Instance.LastHitPoint);
		Assert.Equal(Game.Find("InitialCameraView").transform.position, Camera.main.transform.position);
		Assert.True(Camera.main.GetComponent<MoveCamera>().enabled);
		Assert.True(Shown("PauseButton") && Shown("Timer") && !Shown("BlockingPanel"));
		// The tutorial pauses play until the struck point is tapped.
		Assert.True(Level.IsShowingTutorial);
		Assert.False(GameSceneManager.GameIsPlaying);
		float before = Health(Point(1));
		Tap(Point(1));
		Assert.Equal(before + 10, Health(Point(1)));
		Assert.False(Shown("UITutorial"));
		Assert.True(GameSceneManager.GameIsPlaying);
	}

	[Fact]
	public void StrikesComeOnTheirIntervalTapsHealAndNeglectDestroys()
	{
		ParliamentHitPoint first = PlayPastTutorial();
		int gained = first.GetComponent<ParliamentHitPointStatistics>().GainedPointsOnHeal;
		int power = AddedPower.GetBalance();
		HealByTaps(first);
		Assert.Equal("1", Text("HealedPoints"));
		// The reward is paid once the point is back at full health.
		Assert.Equal(power + gained, AddedPower.GetBalance());

		// The next strike is sent the interval (12 s) after the first bomb fell; the first fell in
		// the intro, so it comes within that interval of play starting.
		float start = Time.time;
		Assert.True(Session.RunUntil(() => Level.HitPointsCount == 2, 14, Quick));
		Assert.InRange(Time.time - start, 5f, 14f);
		ParliamentHitPoint second = ParliamentHitPointsManager.Instance.LastHitPoint;
		Assert.NotSame(first, second);
		Assert.True(Session.RunUntil(() => Health(second) == 0, 20, Quick));
		Assert.False(second.Health.IsInteractive);
		Assert.InRange(Level.DestroyedPointsCount, 1, 2);
		Assert.Equal(Level.DestroyedPointsCount.ToString(), Text("DestroyedPoints"));
	}

	[Fact]
	public void APointStruckAgainKeepsOneSmokeAndFireAndDecaysOnceASecond()
	{
		ParliamentHitPoint first = PlayPastTutorial();
		Vector3 spot = Game.Find(first.name + "Trigger").transform.position + Vector3.up;
		Func<int> burning = () => UnityEngine.Object.FindObjectsOfType<ParticleSystem>()
			.Count(p => p.isPlaying && p.transform.position == spot && (p.name.StartsWith("Smoke") || p.name.StartsWith("Fire")));
		first.PointIsHit();
		Assert.Equal(2, burning());
		HealByTaps(first);
		Assert.Equal(0, burning());

		// Struck again at once after a heal, it loses its decay once a second, and a heal keeps it full.
		first.PointIsHit();
		float struck = Health(first);
		Session.Run(2.5f);
		Assert.Equal(struck - 2 * first.GetComponent<ParliamentHitPointStatistics>().HealthDecreasePerSecond, Health(first));
		HealByTaps(first);
		Session.Run(1.1f);
		Assert.Equal(first.Health.MaxHealthPoints, Health(first));
	}

	[Fact]
	public void AddedPowerHealsTheLastStruckPointsByItself()
	{
		ParliamentHitPoint first = PlayPastTutorial();
		AddedPower.SetBalance(1000);
		Click("AddedPower");
		Assert.True(GamePlayAddedPower.IsUsingAddedPower);
		Assert.True(Session.RunUntil(() => Level.HealedPointsCount == 1, 5));
		Assert.False(first.Health.IsInteractive);
		// It keeps going for the auto-heal duration (6 s), then ends.
		Assert.True(Session.RunUntil(() => !GamePlayAddedPower.IsUsingAddedPower, 8, Quick));
	}

	[Fact]
	public void TheTimerEndsTheGameAndAWinLeadsOnToTheNextLevel() => WithDuration("0.1", () =>
	{
		ParliamentHitPoint first = PlayPastTutorial();
		GameSceneManager.LevelStars.Set(0).Save();
		int points = FailedCoupStoreManager.Points.Inventory.GetBalance();
		HealByTaps(first);
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayEnded, 8, Quick));

		Assert.True(Shown("FinishWin") && !Shown("FinishLose"));
		Assert.Equal("100%", Text("WinProgressPercent"));
		Assert.Equal(4, GameSceneManager.CurrentLevelStars);
		Assert.Equal(points + 200, FailedCoupStoreManager.Points.Inventory.GetBalance());
		// The back key no longer opens the pause menu over the finish screen.
		Input.PressKey(KeyCode.Escape);
		Session.Run(0.1f);
		Assert.True(Shown("FinishUI"));
		Assert.False(Shown("PauseMenu"));

		Click("FinishContinue");
		Assert.True(Shown("ContinueRewardedAd"));
		int power = AddedPower.GetBalance();
		Click("ContinueWithVideo");
		Assert.Equal(power + 100, AddedPower.GetBalance());
		Assert.True(Session.RunUntil(() => SceneManager.GetActiveScene().name == "Bosphorous", 5));
	});

	[Fact]
	public void ScoresGiveStarsAndPointsByThresholdAndKeepTheBestStars()
	{
		Session.Load("Parliament");
		var finish = (ParliamentFinishUI)Level.FinishUI;
		InventoryItem points = FailedCoupStoreManager.Points.Inventory;
		// healed, hits -> stars, points, win (WIN_THRESHOLD 35)
		foreach (var (healed, hits, stars, added, win) in new[] {
			(1, 1, 4, 200, true), (3, 4, 3, 150, true), (74, 100, 2, 100, true), (1, 2, 2, 100, true),
			(35, 100, 1, 50, true), (34, 100, 0, 0, false) })
		{
			GameSceneManager.LevelStars.Set(0).Save();
			Level.HealedPointsCount = healed;
			Level.HitPointsCount = hits;
			int before = points.GetBalance();
			finish.gameObject.SetActive(true);
			Assert.Equal(stars, GameSceneManager.CurrentLevelStars);
			Assert.Equal(before + added, points.GetBalance());
			Assert.Equal(win, finish.Win.activeSelf);
			Assert.Equal(!win, finish.Lose.activeSelf);
			finish.gameObject.SetActive(false);
		}
		// A loss offers the ad for more time; a win of 90% or more does not.
		Assert.True(finish.LoseRewardedAdObjectWrapper.activeSelf);
		Level.HealedPointsCount = 9;
		Level.HitPointsCount = 10;
		finish.gameObject.SetActive(true);
		Assert.False(finish.WinRewardedAdObjectWrapper.activeSelf);
		finish.gameObject.SetActive(false);

		// A weaker result keeps the stored stars.
		GameSceneManager.LevelStars.Set(3).Save();
		Level.HealedPointsCount = 1;
		Level.HitPointsCount = 2;
		finish.gameObject.SetActive(true);
		Assert.Equal(3, GameSceneManager.CurrentLevelStars);
		finish.gameObject.SetActive(false);
	}

	[Fact]
	public void ARewardedAdInPlayAddsThirtySecondsUnlessNoneIsReady()
	{
		PlayPastTutorial();
		Assert.True(Session.RunUntil(() => Text("TimerText") != "-", 3));
		// The timer shows its count at each tick: the tick after a click shows what the click did.
		Func<int> tick = () =>
		{
			string shown = Text("TimerText");
			Assert.True(Session.RunUntil(() => Text("TimerText") != shown, 2));
			return Seconds(Text("TimerText"));
		};
		int left = Seconds(Text("TimerText"));
		Click("RewardedAdButton");
		Assert.True(Level.HasUsedRewardedAd);
		Assert.Equal(left + 29, tick());

		Session.WithNoAdReady(() =>
		{
			Click("RewardedAdButton");
			Assert.Equal(left + 28, tick());
		});
		// The ad after a canceled one adds its time once.
		Click("RewardedAdButton");
		Assert.Equal(left + 57, tick());

		// A canceled ad leaves no handler on the left level.
		Session.WithNoAdReady(() => Click("RewardedAdButton"));
		Session.Load("main");
		Assert.False(Session.HoldsDestroyed(AdsManager.OnRewardedVideoSuccess));
	}

	[Fact]
	public void PauseStopsTheLevelAndClosingThePauseMenuResumesIt()
	{
		ParliamentHitPoint first = PlayPastTutorial();
		Assert.True(Session.RunUntil(() => Text("TimerText") != "-", 3));
		Click("PauseButton");
		Assert.True(Shown("PauseMenu"));
		Assert.False(GameSceneManager.GameIsPlaying);
		string timer = Text("TimerText");
		float health = Health(first);
		Session.Run(2f);
		Assert.Equal(timer, Text("TimerText"));
		Assert.Equal(health, Health(first));

		Click("PauseResume");
		Session.Run(2.1f);
		Assert.True(GameSceneManager.GameIsPlaying);
		Assert.False(Shown("PauseMenu"));
		Assert.True(Seconds(Text("TimerText")) < Seconds(timer));

		// The back key opens it too; the information panel returns to it when closed.
		Input.PressKey(KeyCode.Escape);
		Session.Run(0.1f);
		Assert.True(Shown("PauseMenu"));
		Click("PauseInformation");
		Assert.True(Shown("InformationText"));
		Dialogs.EmptyDialog.Hide();
		Session.Run(0.1f);
		Assert.True(Shown("PauseMenu"));
		Click("PauseResume");
		Session.Run(0.5f);
		Assert.True(GameSceneManager.GameIsPlaying);
	}

	[Fact]
	public void ClosingThePauseMenuAfterTheEndKeepsTheGameEnded() => WithDuration("0.1", () =>
	{
		PlayPastTutorial();
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayEnded, 8, Quick));
		Click("PauseButton");
		Assert.True(Shown("PauseMenu"));
		Click("PauseResume");
		Session.Run(1f);
		Assert.True(GameSceneManager.IsGamePlayEnded);
		Assert.False(GameSceneManager.GameIsPlaying);
	});

	[Fact]
	public void BreakingNewsComesAfterItsDelayAndThePanelPagesIt()
	{
		Session.Load("Parliament");
		Assert.Empty(GameSceneManager.LastBreakingNewsMessages);
		Assert.True(Session.RunUntil(() => GameSceneManager.LastBreakingNewsMessages.Count == 1, 4));
		BreakingNewsMessage first = GameSceneManager.LastBreakingNewsMessages[0];
		Assert.Equal("parliament", first.Place);
		Assert.True(Dialogs.BreakingNewsNotification.gameObject.activeSelf);

		Dialogs.BreakingNewsNotification.Click();
		Assert.True(Shown("BreakingNewsPanel"));
		Assert.False(GameSceneManager.GameIsPlaying);
		Assert.Equal(GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(first.Text, 30)), Text("NewsPanelText"));
		var next = Game.Find("NewsPanelNext").GetComponent<Button>();
		var prev = Game.Find("NewsPanelPrev").GetComponent<Button>();
		Assert.False(next.interactable || prev.interactable);

		var second = new BreakingNewsMessage(99, "parliament", first.Lang);
		second.Update("Second message", null, first.ChannelId, 5);
		BreakingNewsManager.OnMessageShown(second);
		Level.ShowNewsDialog();
		Assert.Equal("Second message", Text("NewsPanelText"));
		Assert.True(prev.interactable && !next.interactable);
		Click("NewsPanelPrev");
		Assert.Equal(GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(first.Text, 30)), Text("NewsPanelText"));
		Assert.True(next.interactable && !prev.interactable);
		Dialogs.BreakingNewsNotification.Hide();
		Dialogs.EmptyDialog.Hide();
	}

	[Fact]
	public void HealTapsAreRateLimitedAndTheTimerWarnsNearTheEnd() => WithDuration("0.3", () =>
	{
		ParliamentHitPoint first = PlayPastTutorial();
		Session.Run(0.15f);
		float health = Health(first);
		Tap(first);
		Tap(first);
		Assert.Equal(health + 10, Health(first));
		Session.Run(0.15f);
		health = Health(first);
		Tap(first);
		Assert.Equal(health + 10, Health(first));

		// 18 s: red from the start (under 60 s), a clock tick each second from 15 s.
		Assert.True(Session.RunUntil(() => Text("TimerText") != "-", 3));
		Assert.Equal("00:17", Text("TimerText"));
		Assert.Equal(Color.red, Game.Find("TimerText").GetComponent<Text>().color);
		AudioClip tick = PermanentObjects.Instance.AudioClips.ClockTickClip;
		Func<bool> ticking = () => Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == tick);
		Assert.False(ticking());
		Assert.True(Session.RunUntil(ticking, 3));
		Assert.Equal("00:15", Text("TimerText"));
	});

	[Fact]
	public void ADragPansTheCameraWithinItsBoundsOnlyWhilePlaying()
	{
		PlayPastTutorial();
		Transform camera = Camera.main.transform;
		Vector3 start = camera.position;
		try
		{
			// Dragging right moves the ground with the finger: the camera goes left.
			Input.mousePosition = new Vector3(600, 300, 0);
			Input.SetMouseButton(0, true);
			Session.Run(0.05f);
			Input.mousePosition = new Vector3(672, 300, 0);
			Session.Run(0.05f);
			Assert.True(camera.position.x < start.x - 5);
			Assert.Equal(start.y, camera.position.y);

			// A long drag stops at the boundary.
			Input.mousePosition = new Vector3(672 + 720 * 10, 300, 0);
			Session.Run(0.05f);
			Assert.Equal(camera.GetComponent<MoveCamera>().Bounds.xMin, camera.position.x);

			// Paused, the camera stays.
			Vector3 held = camera.position;
			Game.Send("PauseButton", "onClick", null);
			Input.mousePosition = new Vector3(0, 300, 0);
			Session.Run(0.1f);
			Assert.Equal(held, camera.position);
		}
		finally { Input.SetMouseButton(0, false); }
	}
}
