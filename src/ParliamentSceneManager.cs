/*
 * Runs the parliament round. Awake registers the scene as Instance, sizes the timer from settings,
 * and hooks gameplay start, pause, resume, added power and airplane events. Start sends the
 * airplane to FirstHitPoint and subscribes to the hit-point manager's events, which drive the hit,
 * healed and destroyed counters. Each fired bomb schedules the next airplane after the strike
 * interval; while the game is not playing, the check retries every second. Starting gameplay plays
 * the timer and shows a tutorial that closes on the next health change of the manager's last hit
 * point. OnDestroy removes the subscriptions and clears Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityModules.Services;
public class ParliamentSceneManager : GameSceneManager
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the hit-point health class reads IsShowingTutorial
    /// through it.
    /// </summary>
    public static ParliamentSceneManager Instance;
    public ParliamentAirPlane AirPlane;
    public ParliamentHitPoint FirstHitPoint;
    public GamePlayTimer Timer;
    /// <summary>
    /// A value above zero at OnDestroy is what triggers the interstitial ad.
    /// </summary>
    public int HealedPointsCount;
    public int DestroyedPointsCount;
    public int HitPointsCount;
    public Text HealedPointsText;
    public Text DestroyedPointsText;
    //Audio
    public AudioClip ExplosionAudioClip;
    public AudioClip WallDestructionMomentAudioClip;
    public AudioClip NonWallDestructionMomentAudioClip;
    public AudioClip PointConstructionMomentAudioClip;
    public AudioClip PointHealMomentAudioClip;
    public AudioClip PointDestroyMomentAudioClip;
    public AudioClip ClickToHealAudioClip;

    public void ShakeCamera()
    {
        CameraShake.Instance.ShakeCamera(15f, 0.5f);
    }
    void Awake()
    {
        GameAwake();
        LevelStars = new UnityModules.DB.IntStorageItem("parliament_level_stars");
        Instance = this;
        BreakingNewsManager.Run("parliament");
        GamePlayAddedPower.OnAddedPowerEnabled += OnAddedPowerEnabled;
        Timer.gameObject.SetActive(false);
        // The duration setting is in minutes; for example, 2.5 becomes 150 seconds, truncated to a
        // whole number.
        Timer.SetTimeSeconds((int)(ParliamentSettings.ParliamentDuration * 60f));
        Timer.gameObject.SetActive(false);
        Timer.OnTimeChanged += OnTimeChanged;
        Timer.OnTimeEnded += OnTimeEnded;
        this.OnGamePlayStarted += delegate ()
        {
            Timer.Play();
            ShowTutorial("parliament_tutorial_text");
        };
        this.OnGamePaused += ParliamentOnGamePausedCall;
        this.OnGameResumed += ParliamentOnGameResumedCall;
        ParliamentAirPlane.OnAirplaneBombFired += OnAirplaneBombFired;
    }
    void OnAddedPowerEnabled()
    {
        ParliamentHitPointsManager.Instance.AutoHealLastPoints();
    }

    public override bool ShowTutorial(string Key, UITutorial.UITutorialTextPosition pos = UITutorial.UITutorialTextPosition.Above, UITutorial.PointerAnimation PointerAnimation = UITutorial.PointerAnimation.Click)
    {
        // Subscribes only when the base class actually showed the tutorial, but this override
        // reports true in every case.
        if (base.ShowTutorial(Key, pos, PointerAnimation))
        {
            ParliamentHitPointsManager.Instance.LastHitPoint.Health.OnHealthChanged += OnLastHitPointHealthChange;
        }
        return true;
    }
    void OnLastHitPointHealthChange(float LastFrameHealth, float Health)
    {
        // Removes itself first, so only the first health change after the tutorial appears hides
        // it and calls Resume.
        ParliamentHitPointsManager.Instance.LastHitPoint.Health.OnHealthChanged -= OnLastHitPointHealthChange;
        HideTutorial();
        Resume();
    }
    private void ParliamentOnGamePausedCall()
    {
        Timer.Pause();
    }
    private void ParliamentOnGameResumedCall(float PauseTime)
    {
        // Checks Timer for null before resuming, unlike the pause handler.
        if (Timer != null)
        {
            Timer.Resume();
        }
    }
    private void Start()
    {
        // The first flight starts from the airplane's placed position; later flights start at
        // Vector3.zero (see SendAirplaneAfterWhile).
        Vector3 StartPosition = AirPlane.transform.position;
        SendAirplane(StartPosition, FirstHitPoint);
        ParliamentHitPointsManager.Instance.OnSomePointIsHit += OnSomePointIsHit;
        ParliamentHitPointsManager.Instance.OnSomePointHealed += OnSomePointHealed;
        ParliamentHitPointsManager.Instance.OnSomePointDestroyed += OnSomePointDestroyed;
    }

    private void OnSomePointDestroyed()
    {
        DestroyedPointsCount++;
        DestroyedPointsText.text = DestroyedPointsCount.ToString();
    }

    private void OnSomePointHealed()
    {
        HealedPointsCount++;
        HealedPointsText.text = HealedPointsCount.ToString();
    }

    void OnTimeChanged(float Remains)
    {
        // Runs on each timer change. Below 60 seconds the timer turns red, and at 15 seconds or
        // less every change also plays a clock tick.
        if (Remains < 60f)
        {
            Timer.SetColor(Color.red);
        }
        if (Remains <= 15f)
        {
            if (PermanentObjects.Instance)
            {
                PermanentObjects.Instance.AudioClips.PlayClockTick(0.7f);
            }
        }
    }

    /// <summary>
    /// Subscribed just before the ad so only this scene's ad grants the 30 extra seconds; the
    /// success handler unsubscribes itself. Removing before adding keeps one handler after a
    /// canceled ad, and OnDestroy removes one still waiting.
    /// </summary>
    public override void ShowRewardedAd()
    {
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;
        AdsManager.OnRewardedVideoSuccess += RewardedAdSuccess;
        base.ShowRewardedAd();  
    }

    public void RewardedAdSuccess()
    {
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;
        // Marks the rewarded ad as used before adding the 30 seconds and resuming play.
        HasUsedRewardedAd = true;
        Timer.IncreaseSeconds(30);
        Resume();
        Dialogs.EmptyDialog.Hide();
    }

    void OnTimeEnded()
    {
        // Removes the back-button handler before raising OnGamePlayEnded.
        BackButtonPress.OnBackPress -= BackButtonIsPressed;

        if (OnGamePlayEnded != null)
        {
            OnGamePlayEnded();
        }
    }
    void OnAirplaneBombFired()
    {
        // Each bomb schedules the next airplane, so strikes keep coming for as long as bombs are
        // fired.
        StartCoroutine(SendAirplaneAfterWhile(ParliamentSettings.StrikesIntervalSeconds));
    }
    void OnDestroy()
    {
        GameOnDestroy();
        if (HealedPointsCount > 0)
        {
            // The interstitial is attempted only if at least one point was healed this round.
            AdsManager.ShowAdmobInterstitialIfPossible();
        }
        BreakingNewsManager.Stop("parliament");
        ParliamentAirPlane.OnAirplaneBombFired -= OnAirplaneBombFired;
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;
        this.OnGameResumed -= ParliamentOnGameResumedCall;
        this.OnGamePaused -= ParliamentOnGamePausedCall;
        Timer.OnTimeEnded -= OnTimeEnded;
        Timer.OnTimeChanged -= OnTimeChanged;
        GamePlayAddedPower.OnAddedPowerEnabled -= OnAddedPowerEnabled;

        // The manager may already be destroyed during scene teardown, hence the check before
        // unsubscribing.
        if (ParliamentHitPointsManager.Instance)
        {
            ParliamentHitPointsManager.Instance.OnSomePointIsHit -= OnSomePointIsHit;
            ParliamentHitPointsManager.Instance.OnSomePointHealed -= OnSomePointHealed;
            ParliamentHitPointsManager.Instance.OnSomePointDestroyed -= OnSomePointDestroyed;
        }
        Instance = null;
    }

    void OnSomePointIsHit()
    {
        ShakeCamera();
        HurtEffect.Play();
        HitPointsCount++;
    }

    public IEnumerator SendAirplaneAfterWhile(float delay)
    {
        yield return new WaitForSeconds(delay);
        // While the game is not playing, the check is retried every second instead of dropping the
        // strike.
        if (GameIsPlaying)
        {
            SendAirplane(Vector3.zero);
        }
        else
        {
            StartCoroutine(SendAirplaneAfterWhile(1f));
        }
    }
    void SendAirplane(Vector3 StartPosition)
    {
        ParliamentHitPoint HitPoint = ParliamentHitPointsManager.Instance.GetRandomPoint();
        // If there is no point to target, no airplane is sent, and nothing here schedules another
        // attempt.
        if (HitPoint != null)
        {
            SendAirplane(StartPosition, HitPoint);
        }
    }
    void SendAirplane(Vector3 StartPosition, ParliamentHitPoint HitPoint)
    {
        AirPlane.Init(HitPoint.gameObject.transform, StartPosition);
    }
    public void PlayWooshClip()
    {
        PermanentObjects.Instance.AudioClips.PlayWooshClip(0.9f);
    }
}
