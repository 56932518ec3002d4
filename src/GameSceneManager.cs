/*
 * Base component for a level scene. GameAwake must run first: it creates the static news list,
 * subscribes the built-in pause, resume and end handlers, and hides the gameplay UI. GameOnDestroy
 * undoes this setup. Play moves through three static flags: playing but not started after
 * GameAwake, started once TriggerOnGamePlayStart fires, and ended when OnGamePlayEnded shows the
 * finish dialog and pauses. Breaking-news messages are stacked in the list and shown in the shared
 * empty dialog, which pauses play until it closes.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;


public class GameSceneManager : MonoBehaviour
{
	public delegate void OnGamePause ();

	public delegate void OnGameResume (float PauseTime);

	public delegate void OnGamePlayStart ();

	public delegate void OnGamePlayEnd ();

	public OnGamePause OnGamePaused;

	public OnGameResume OnGameResumed;

	public OnGamePlayStart OnGamePlayStarted;

	public OnGamePlayEnd OnGamePlayEnded;

	public static bool IsGamePlayStarted
	{
		get;
		protected set;
	}

	public static bool IsGamePlayEnded
	{
		get;
		protected set;
	}

	public static bool GameIsPlaying
	{
		get;
		protected set;
	}

	[System.NonSerialized]
	public bool HasUsedRewardedAd = false;

	/// <summary>
	/// Returns the most recent message shown, or null when none has arrived or the list has been
	/// cleared.
	/// </summary>
	protected BreakingNewsMessage LastBreakingNewsMessage
	{
		get
		{
			if (LastBreakingNewsMessages == null || LastBreakingNewsMessages.Count == 0)
			{
				return null;
			}

			return LastBreakingNewsMessages[LastBreakingNewsMessages.Count-1];
		}
	}

	public AudioClip FinishAudioClip;
	public AudioClip LetsBeginAudioClip;

	public bool IsShowingTutorial
	{
		get
		{
			if (UITutorial.Instance)
			{
				return UITutorial.Instance.IsShowingTutorial;
			}

			return false;
		}
	}

	protected void GameAwake ()
	{
		ContinueUI.NextScene = NextLevelName;

		AdsManager.RequestAdMobInterstitialIfNeeded();

		LastBreakingNewsMessages = new List<BreakingNewsMessage>();

		if (GameManager.Instance && GameManager.Instance.BackgroundAudioSourceItem)
		{
			GameManager.Instance.BackgroundAudioSourceItem.Pause();
		}

		BreakingNewsManager.OnMessageShown += OnBreakingNewsMessageShown;

		// The level counts as playing but not started; the controls stay hidden until
		// OnGamePlayStarted fires.
		GameIsPlaying = true;
		IsGamePlayStarted = false;
		IsGamePlayEnded = false;

		OnGamePaused += OnGamePausedCall;
		OnGameResumed += OnGameResumedCall;

		DisableUIGameObjects();

		// Starting gameplay plays the intro music and then reveals the controls that
		// DisableUIGameObjects hid just above.
		OnGamePlayStarted += delegate { 
			if (AudioSourcesManager.Instance != null)
			{
				AudioSourcesManager.Instance.PlayMusic(LetsBeginAudioClip, 0.5f);
			}
			EnableUIGameObjects(); 
		};

		OnGamePlayEnded += OnGamePlayEndedCall;

		HasUsedRewardedAd = false;
	}

	public static int CurrentLevelStars
	{
		get
		{
			return LevelStars.Get();
		}
	}

	private void OnGamePlayEndedCall ()
	{
		IsGamePlayEnded = true;

		if (Dialogs.EmptyDialog)
		{
			// The close button is hidden, so the dialog itself offers no way to dismiss the finish
			// screen.
			Dialogs.EmptyDialog.AddChild(FinishUI.gameObject).OnClosed(delegate { Debug.Log("OnTimeEnded closed"); }).HideCloseButton().Mute().Show();
		}

		if (AudioSourcesManager.Instance)
		{
			AudioSourcesManager.Instance.PlayMusic(FinishAudioClip, 0.7f);
		}

		Debug.LogWarning("Game Is Ended");

		// Pausing clears GameIsPlaying; IsGamePlayEnded stays true, so PausePanelClosed will not
		// resume afterwards.
		Pause();
	}

	public static UnityModules.DB.IntStorageItem LevelStars;

	public string NextLevelName;

	public virtual bool ShowTutorial (string Key, UITutorial.UITutorialTextPosition pos = UITutorial.UITutorialTextPosition.Above, UITutorial.PointerAnimation PointerAnimation = UITutorial.PointerAnimation.Click)
	{
		// Returns true only when the tutorial was shown, and in that case leaves the game paused.
		if (GameManager.IsTutorialsEnabled() && UITutorial.Instance)
		{
			Pause();
			UITutorial.Instance.ShowTutorial(TutorialDestination, Key, pos, PointerAnimation);
			return true;
		}

		return false;
	}

	public RectTransform TutorialDestination;

	protected float PauseStartTime;

	public virtual void HideTutorial ()
	{
		if (UITutorial.Instance)
		{
			UITutorial.Instance.HideTutorial();
		}
	}

	public GameSceneInformation Information;

	public void ShareScreenShotOnFacebook ()
	{
		ShareScreenOnFacebook.ShareScreenShotOnFacebook ();
	}

	public static List<BreakingNewsMessage> LastBreakingNewsMessages;

	internal void GameOnDestroy ()
	{
		BackButtonPress.OnBackPress -= BackButtonIsPressed;

		// The list is static, so it is cleared here to keep one scene's messages out of the next.
		LastBreakingNewsMessages = null;

		OnGamePlayEnded -= OnGamePlayEndedCall;

		OnGameResumed -= OnGameResumedCall;
		OnGamePaused -= OnGamePausedCall;

		HideTutorial();

		if (Dialogs.EmptyDialog != null)
		{
			Dialogs.EmptyDialog.Hide();
		}

		BreakingNewsManager.OnMessageShown -= OnBreakingNewsMessageShown;

		AdsManager.OnRewardedVideoCancel -= RewardedAdCanceled;
	}

	protected void OnGamePausedCall ()
	{
		// The realtime clock keeps the measured pause independent of Time.timeScale.
		PauseStartTime = Time.realtimeSinceStartup;

		GameIsPlaying = false;
	}

	protected void OnGameResumedCall (float PauseTime)
	{
		GameIsPlaying = true;

		// Any resume also clears the ended flag.
		IsGamePlayEnded = false;
	}

	public virtual void ShowRewardedAd ()
	{
		// Removing before adding keeps one handler across ads that were not canceled; the last
		// one is removed in GameOnDestroy.
		AdsManager.OnRewardedVideoCancel -= RewardedAdCanceled;
		AdsManager.OnRewardedVideoCancel += RewardedAdCanceled;
		AdsManager.ShowRewardedAd();
	}

	public virtual void RewardedAdCanceled ()
	{
		AdsManager.OnRewardedVideoCancel -= RewardedAdCanceled;

		Debug.Log("RewardedAdCanceled");
	}

	protected void OnBreakingNewsMessageShown (BreakingNewsMessage Message)
	{
		NewsTV.ChannelLogo.sprite = Message.Channel.GetSprite();

		// Depends on GameAwake having created the list; after GameOnDestroy it is null.
		LastBreakingNewsMessages.Add(Message);

		// The TV stays hidden while the notification is up, and ShowNewsTVAgain turns it back on
		// when the notification closes.
		NewsTV.gameObject.SetActive(false);

		Dialogs.BreakingNewsNotification.OnClosed(ShowNewsTVAgain);

		// After the game has ended, the message is only recorded and no news dialog is offered.
		if (!IsGamePlayEnded)
		{
			if (Message.FullScreen)
			{
				ShowNewsDialog();
			}
			else
			{
				Dialogs.BreakingNewsNotification.OnClicked(ShowNewsDialog);
			}
		}
	}
		
	protected void ShowNewsTVAgain ()
	{
		if (NewsTV != null)
		{
			NewsTV.TurnOn();
			NewsTV.gameObject.SetActive(true);
		}
	}

	public void ShowNewsDialog ()
	{
		BreakingNewsMessage Message = LastBreakingNewsMessage;

		if (Message != null)
		{
			BreakingNewsPanel.Init(Message);

			// Closing the panel calls Resume through PausePanelClosed, unless gameplay has ended.
			Dialogs.EmptyDialog.AddChild(BreakingNewsPanel.gameObject).OnClosed(PausePanelClosed).Show();

			// Paused after the dialog is shown; closing it resumes play through PausePanelClosed
			// unless the game has ended.
			Pause();
		}
	}

	protected void PausePanelClosed ()
	{
		// A panel opened over the finish screen must not restart an ended game.
		if (!IsGamePlayEnded)
		{
			Resume();
		}
	}

	public void Pause ()
	{
		if (OnGamePaused != null)
		{
			OnGamePaused();
		}
	}

	public void Resume ()
	{
		if (OnGameResumed != null)
		{
			// Passes the real time spent paused: paused at 10.0 s and resumed at 13.5 s gives 3.5.
			OnGameResumed(Time.realtimeSinceStartup - PauseStartTime);
		}
	}

	public void PauseButtonClick ()
	{
		if (Dialogs.EmptyDialog)
		{
			Dialogs.EmptyDialog.AddChild(PauseMenu).OnClosed(PausePanelClosed).Show();

			Pause();
		}
	}

	public GameObject PauseButton;

	public NewsTVScript NewsTV;

	public GamePlayAddedPower Punch;

	public GameObject GameStatusIcons;

	public GameObject BlockingPanel;

	public GameObject PauseMenu;

	public BreakingNewsPanel BreakingNewsPanel;

	public UnityEngine.Animation HurtEffect;

	protected void DisableUIGameObjects ()
	{	
		// Resets both flags so a reloaded level starts fresh even though the flags are static.
		IsGamePlayStarted = false;
		IsGamePlayEnded = false;

		PauseButton.SetActive(false);
		NewsTV.gameObject.SetActive(false);
		Punch.gameObject.SetActive(false);
		GameStatusIcons.SetActive(false);
		// The blocking panel covers the scene until play starts and EnableUIGameObjects removes
		// it.
		BlockingPanel.SetActive(true);

		PauseMenu.SetActive(false);
	}

	protected void EnableUIGameObjects ()
	{
		if (GamePlayAddedPower.IsUsingAddedPower)
		{
			Debug.LogError("IsUsingAddedPower is true at begining of level");
		}

		IsGamePlayStarted = true;

		// Subscribed only once play starts, so the back button cannot open the pause menu during
		// the intro; GameOnDestroy removes it.
		BackButtonPress.OnBackPress += BackButtonIsPressed;

		PauseButton.SetActive(true);
		NewsTV.gameObject.SetActive(true);
		Punch.gameObject.SetActive(true);
		GameStatusIcons.SetActive(true);
		BlockingPanel.SetActive(false);
	}

	public void ShowInformation ()
	{
		Dialogs.EmptyDialog.AddChild(Information.gameObject).OnClosed(delegate { StartCoroutine(InformationPanelClosed()); }).Show();
	}

	IEnumerator InformationPanelClosed ()
	{
		// Waits one frame so the pause menu is added to the dialog after its close callback has
		// returned.
		yield return null;

		PauseButtonClick();
	}

	protected void BackButtonIsPressed ()
	{
		PauseButtonClick();
	}

	public void ClosePausePanel ()
	{
		Dialogs.EmptyDialog.AnimateThenHide();
	}

	public void TriggerOnGamePlayStart ()
	{
		if (OnGamePlayStarted != null)
		{
			OnGamePlayStarted();
		}
	}

	public void GoToMain ()
	{
		SceneLoader.Instance.GoToMainScene();
	}

	public void Reload ()
	{
		SceneLoader.Instance.ReloadActiveScene();
	}

	public GameFinishUI FinishUI;
}
