/*
 * Runs the bridges scene. After a fixed delay it sends an opening enemy, then an opening rev
 * vehicle, and real gameplay starts only once that rev is destroyed, with the camera following the
 * enemy and the first tutorial shown. Enemies come one at a time: each destroyed enemy schedules
 * the next, and running out of enemies ends the game. Rev vehicles are called through SendNewRev,
 * which places them on the current enemy's lane and raises OnCallNewRev, the hook the tutorial
 * chain uses to move from the calling tutorial to the tools tutorial. Static Instance and the
 * static added-power and rewarded-ad subscriptions are cleared in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityModules.DB;

public class BridgesSceneManager : GameSceneManager
{
    /// <summary>
    /// Signature for OnCallNewRev, which receives the rev vehicle SendNewRev has just placed and
    /// enabled.
    /// </summary>
    public delegate void CallNewRev(Vehicle Vehicle);

    /// <summary>
    /// Raised at the end of every SendNewRev; ShowTutorial attaches HideTutorialOnCallRev here for
    /// a single call.
    /// </summary>
    public CallNewRev OnCallNewRev;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; SendNewEnemy returns early while it is null.
    /// </summary>
    public static BridgesSceneManager Instance;
       
    /// <summary>
    /// Scene anchors: EnemyPoint and RevolutionsPoint give spawn rotation plus x and y, and Lanes
    /// gives the z of each lane.
    /// </summary>
    public BridgesPoints Points;

    public AudioClip BackgroundMusic;
    AudioSourceItem BackgroundMusicSource;

    /// <summary>
    /// Seconds before the opening enemy; the opening rev follows one second later, so with 5 the
    /// enemy comes at 5 s and the rev at 6 s, both measured from Start.
    /// </summary>
    float FirstEnemyDelay = 5;

    public AudioClip ExplosionAudioClip;
    public AudioClip CollisionAudioClip;
    public AudioClip CallRevCarAudioClip;

    /// <summary>
    /// Counts destroyed enemies, the opening one included; any value above zero makes OnDestroy try
    /// an interstitial.
    /// </summary>
    public int DestroyedEnemiesCount = 0;

    /// <summary>
    /// When set, the next SendNewEnemy enables this prepared enemy instead of taking one from
    /// VehiclesManager, then clears the field so it is used once.
    /// </summary>
    public BridgesEnemyVehicle NextEnemy;

    public RectTransform ToolsTutorialDestination;

    void Awake()
    {
        // Base setup runs first, the star storage for this scene gets its own key, music starts
        // only if an audio manager exists, and Instance is published before Start's coroutines can
        // read it.
        GameAwake();

        GameSceneManager.LevelStars = new IntStorageItem("bridges_level_stars");

        if (AudioSourcesManager.Instance != null)
        {
            BackgroundMusicSource = AudioSourcesManager.Instance.PlayMusic(BackgroundMusic, 0.05f, true);
        }

        Instance = this;

        BreakingNewsManager.Run("bridges");

        GamePlayAddedPower.OnAddedPowerEnabled += GamePlayAddedPower_OnAddedPowerEnabled;

        // The empty handler leaves OnGamePlayStarted with at least one subscriber from here on.
        OnGamePlayStarted += delegate ()
        {
        };
    }

    /// <summary>
    /// Uses LastActivatedEnemyVehicle without a null check, so an enemy must already be active when
    /// added power is switched on.
    /// </summary>
    private void GamePlayAddedPower_OnAddedPowerEnabled()
    {
        // disable enemies buttons
        VehiclesManager.Instance.LastActivatedEnemyVehicle.StopSlowly();
        VehiclesManager.Instance.DisableButtons();
    }

    /// <summary>
    /// Attaches the hide handler only if the base class showed the tutorial, but returns true
    /// either way, so callers can't tell whether it appeared.
    /// </summary>
    public override bool ShowTutorial(string Key, UITutorial.UITutorialTextPosition pos = UITutorial.UITutorialTextPosition.AboveLeft, UITutorial.PointerAnimation PointerAnimation = UITutorial.PointerAnimation.Click)
    {
        if(base.ShowTutorial(Key, pos, PointerAnimation))
        {
            OnCallNewRev += HideTutorialOnCallRev;
        }
        return true;
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself first so later rev calls don't hide or resume
    /// again, then starts the tools tutorial 1.5 seconds later.
    /// </summary>
    private void HideTutorialOnCallRev(Vehicle Vehicle)
    {
        OnCallNewRev -= HideTutorialOnCallRev;

        HideTutorial();
        Resume();

        // Show Tools Tutorial
        StartCoroutine(ShowToolsTutorialAfterWhile());
    }

    IEnumerator ShowToolsTutorialAfterWhile()
    {
        yield return new WaitForSeconds(1.5f);

        // Checked after the wait, since the setting or UITutorial may have changed by then; the
        // game stays paused until a tool is called.
        if (GameManager.IsTutorialsEnabled() && UITutorial.Instance)
        {
            Pause();
            UITutorial.Instance.ShowTutorial(ToolsTutorialDestination, "bidges_tools_tutorial_text", UITutorial.UITutorialTextPosition.BottomRight, UITutorial.PointerAnimation.DragDownRight);

            // Since tools are not shown directly here, an object will listen to VehiclesToolsManager.Instance.OnVehicleToolCall to get the shown vehicle
            VehiclesToolsManager.Instance.OnVehicleToolCall += HideTutorialOnVehicleToolCall;
        }
    }

    /// <summary>
    /// One-shot counterpart for the tools tutorial; it is removed before hiding, so only the first
    /// tool call resumes play.
    /// </summary>
    void HideTutorialOnVehicleToolCall(VehicleToolDefinition Definition)
    {
        VehiclesToolsManager.Instance.OnVehicleToolCall -= HideTutorialOnVehicleToolCall;

        HideTutorial();
        Resume();
    }

    void Start()
    {
        // Must be called to start the game
        StartCoroutine(SendDummeyEnemyAfterWhile(FirstEnemyDelay));
        StartCoroutine(SendDummeyRevAfterWhile(FirstEnemyDelay + 1));
    }

    void OnDestroy()
    {
        GameOnDestroy();

        // These are static events that outlive the scene, so this instance's handlers must come
        // off here.
        GamePlayAddedPower.OnAddedPowerEnabled -= GamePlayAddedPower_OnAddedPowerEnabled;
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;

        if (DestroyedEnemiesCount > 0)
        {
            AdsManager.ShowAdmobInterstitialIfPossible();
        }

        BreakingNewsManager.Stop("bridges");

        Instance = null;

        if (BackgroundMusicSource)
        {
            BackgroundMusicSource.Stop();
        }
    }

    /// <summary>
    /// Removing before adding keeps exactly one RewardedAdSuccess subscription however often the ad
    /// is offered.
    /// </summary>
    public override void ShowRewardedAd()
    {
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;
        AdsManager.OnRewardedVideoSuccess += RewardedAdSuccess;
        base.ShowRewardedAd();
    }

    /// <summary>
    /// After a completed ad the current enemy is disabled and reset, play resumes and a new enemy
    /// is sent with a compass; the dialog is hidden even when VehiclesManager is absent.
    /// </summary>
    public void RewardedAdSuccess()
    {
        AdsManager.OnRewardedVideoSuccess -= RewardedAdSuccess;

        if (VehiclesManager.Instance)
        {
            if (VehiclesManager.Instance.LastActivatedEnemyVehicle)
            {
                VehiclesManager.Instance.LastActivatedEnemyVehicle.Disable();
            }
            
            if (VehiclesManager.Instance.LastActivatedEnemyVehicle)
            {
                VehiclesManager.Instance.LastActivatedEnemyVehicle.HideAndReset();
            }
                        
            HasUsedRewardedAd = true;

            Resume();

            SendNewEnemy(true);
        }

        // Close dialog after first call only from here
        if (Dialogs.EmptyDialog)
        {
            Dialogs.EmptyDialog.Hide();
        }
    }


    /// <summary>
    /// Needs LastActivatedEnemyVehicle to be set; it switches from the close camera used for the
    /// opening enemy to the normal follow before raising gameplay start.
    /// </summary>
    IEnumerator StartGamePlayAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);

        // Change to follow enemy vehicle
        BridgesCameraScript.Mode = BridgesCameraMode.FollowingEnemy;
        VehiclesManager.Instance.LastActivatedEnemyVehicle.AttachCompass();

        TriggerOnGamePlayStart();

        ShowTutorial("bidges_tutorial_text", UITutorial.UITutorialTextPosition.AboveLeft, UITutorial.PointerAnimation.Click);
    }

    /// <summary>
    /// Takes a rev from the pool and places it at RevolutionsPoint's x and y on the z of the
    /// current enemy, so both share a lane; with no active enemy a random lane is used and not
    /// recorded. Call buttons stay disabled until OnCalledRevVehicleDestroy or SendNewEnemy enables
    /// them.
    /// </summary>
    public Vehicle SendNewRev(VehicleDefinition Definition, bool WithCompass = true)
    {
        Vehicle RevVehicle = VehiclesManager.Instance.GetVehicleFromPool(Definition, VehiclesManager.VehicleType.Rev);
                
        Definition.CalledItemDefinition();

        // Disable vehicles buttons when the rev vehicle called
        VehiclesManager.Instance.DisableButtons();

        RevVehicle.transform.rotation = Points.RevolutionsPoint.rotation;

        float ZValue;
        if (VehiclesManager.Instance.LastActivatedEnemyVehicle == null)
        {
            ZValue = GetRandomLane(VehiclesManager.VehicleType.Rev).position.z;
        }
        else
        {
            ZValue = VehiclesManager.Instance.LastActivatedEnemyVehicle.transform.position.z;
        }

        RevVehicle.transform.position = new Vector3(
            Points.RevolutionsPoint.position.x,
            Points.RevolutionsPoint.position.y,
            ZValue);

        RevVehicle.GetComponent<BridgesRevVehicle>().Enable(WithCompass);

        // Added on each call; OnCalledRevVehicleDestroy removes it from LastActivatedRevVehicle,
        // so that must be the vehicle sent here.
        RevVehicle.Health.OnItemDestroyed += OnCalledRevVehicleDestroy;

        if (AudioSourcesManager.Instance)
        {
            AudioSourcesManager.Instance.PlaySound(CallRevCarAudioClip, 0.7f);
        }

        // Raised last, after the vehicle is placed and enabled, so handlers see it ready.
        if (OnCallNewRev != null)
        {
            OnCallNewRev(RevVehicle);
        }
                
        return RevVehicle;
    }

    void OnCalledRevVehicleDestroy()
    {
        VehiclesManager.Instance.LastActivatedRevVehicle.Health.OnItemDestroyed -= OnCalledRevVehicleDestroy;

        StartCoroutine(EnableCallableVehiclesButtonsAfterWhileIfEnemyIsStillAlive());
    }

    /// <summary>
    /// Waits one frame, then re-enables the call buttons only if the enemy is still enabled, so a
    /// rev destroyed along with its enemy leaves them off until SendNewEnemy turns them back on.
    /// </summary>
    IEnumerator EnableCallableVehiclesButtonsAfterWhileIfEnemyIsStillAlive()
    {
        yield return null;

        if (VehiclesManager.Instance.LastActivatedEnemyVehicle.IsEnabled)
        {
            VehiclesManager.Instance.EnableCallableVehiclesButtons();
        }
    }

    /// <summary>
    /// The opening rev uses the first rev definition and no compass; its destruction fires both
    /// OnCalledRevVehicleDestroy and the handler added here.
    /// </summary>
    IEnumerator SendDummeyRevAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);

        Vehicle Dummy = SendNewRev(VehiclesDefinitions.RevsDefinition[0], false);

        // Show GamePlay after the last rev vehicle destroyed
        Dummy.Health.OnItemDestroyed += OnDummyRevVehicleDestroyed;
    }

    /// <summary>
    /// Starts real gameplay 1.5 seconds after the opening rev is destroyed.
    /// </summary>
    void OnDummyRevVehicleDestroyed()
    {
        VehiclesManager.Instance.LastActivatedRevVehicle.Health.OnItemDestroyed -= OnDummyRevVehicleDestroyed;

        StartCoroutine(StartGamePlayAfterWhile(1.5f));
    }

    /// <summary>
    /// The opening enemy goes out without a compass and with the close camera;
    /// StartGamePlayAfterWhile later switches the camera and attaches the compass.
    /// </summary>
    IEnumerator SendDummeyEnemyAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);

        // Changes camera mode
        BridgesCameraScript.Mode = BridgesCameraMode.FollowingEnemyClose;

        SendNewEnemy(false);
    }
       
    public IEnumerator SendNewEnemyAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        SendNewEnemy();
    }

    /// <summary>
    /// Updated only when a lane is drawn for an enemy.
    /// </summary>
    public int LastUsedLaneIndex;
    public List<int> BlockedLanes = new List<int>();

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so only lanes 1 and 2 are drawn and
    /// Lanes[0] never is; Lanes needs at least three entries. A blocked lane is redrawn up to 30
    /// times, so with both lanes blocked the 31st draw is returned, blocked or not.
    /// </summary>
    Transform GetRandomLane(VehiclesManager.VehicleType Type, int trialCounter = 0)
    {
        int RandomLaneIndex = Random.Range(1, 3);

        if (BlockedLanes.Contains(RandomLaneIndex) && trialCounter < 30)
        {
            return GetRandomLane(Type, trialCounter + 1);
        }

        if (Type == VehiclesManager.VehicleType.Enemy)
        {
            LastUsedLaneIndex = RandomLaneIndex;
        }
        else
        {
            Debug.Log("GetRandomLane for Rev");            
        }

        return Points.Lanes[RandomLaneIndex];
    }

    void SendNewEnemy(bool WithCompass = true)
    {
        if (Instance == null) return;

        // A prepared NextEnemy is enabled and made the last activated enemy directly; this path
        // picks no lane and attaches no OnSentEnemyDestroyed handler.
        if (NextEnemy != null)
        {
            NextEnemy.Enable(WithCompass);
            NextEnemy.Vehicle.IsPassingGas = true;

            VehiclesManager.Instance.LastActivatedEnemyVehicle = NextEnemy.Vehicle;

            // Buttons come back only when a rev has been sent before and is no longer enabled, so
            // an active rev keeps them off.
            if (VehiclesManager.Instance.LastActivatedRevVehicle != null && !VehiclesManager.Instance.LastActivatedRevVehicle.IsEnabled)
            {
                VehiclesManager.Instance.EnableCallableVehiclesButtons();
            }

            NextEnemy = null;

            return;
        }


        // A null vehicle means no enemy is left, and the game ends as a win.
        Vehicle EnemyVehicle = VehiclesManager.Instance.GetEnemyVehicle();

        if (EnemyVehicle != null && EnemyVehicle.transform != null)
        {
            // This is called to change the required cars count icon below the calling button
            EnemyVehicle.Definition.CalledItemDefinition();

            EnemyVehicle.transform.rotation = Points.EnemyPoint.rotation;

            EnemyVehicle.transform.position = new Vector3(
                Points.EnemyPoint.position.x,
                Points.EnemyPoint.position.y,
                GetRandomLane(VehiclesManager.VehicleType.Enemy).position.z);

            EnemyVehicle.GetComponent<BridgesEnemyVehicle>().Enable(WithCompass);

            // Removing first keeps a single handler when the same vehicle is sent again.
            EnemyVehicle.Health.OnItemDestroyed -= OnSentEnemyDestroyed;
            EnemyVehicle.Health.OnItemDestroyed += OnSentEnemyDestroyed;

            // Enabling call rev button after enemy is called
            if (VehiclesManager.Instance.LastActivatedRevVehicle != null && !VehiclesManager.Instance.LastActivatedRevVehicle.IsEnabled)
            {
                VehiclesManager.Instance.EnableCallableVehiclesButtons();
            }
        }
        else
        {
            Debug.LogError("No more enemies found");

            // Show success screen
            EndGame();
        }
    }

    /// <summary>
    /// Removes itself from LastActivatedEnemyVehicle, so that must be the destroyed enemy; then it
    /// counts the kill and sends the next enemy after
    /// BridgesSettings.DelayBeforeCallingNewEnemyCar.
    /// </summary>
    void OnSentEnemyDestroyed()
    {
        VehiclesManager.Instance.LastActivatedEnemyVehicle.Health.OnItemDestroyed -= OnSentEnemyDestroyed;

        DestroyedEnemiesCount++;

        StartCoroutine(SendNewEnemyAfterWhile(BridgesSettings.DelayBeforeCallingNewEnemyCar));
    }

    /// <summary>
    /// Detaches the back-button handler before raising OnGamePlayEnded, so back presses no longer
    /// reach BackButtonIsPressed once the game is over.
    /// </summary>
    public void EndGame()
    {
        BackButtonPress.OnBackPress -= BackButtonIsPressed;

        if (OnGamePlayEnded != null)
        {
            OnGamePlayEnded();
        }
    }
    
    /// <summary>
    /// BlockedLanes is a List, so blocking a lane twice adds it twice and needs two UnBlockLane
    /// calls, because Remove drops one occurrence; unblocking a lane that isn't blocked does
    /// nothing.
    /// </summary>
    public void BlockLane(int ind)
    {
        BlockedLanes.Add(ind);
    }

    public void UnBlockLane(int ind)
    {
        BlockedLanes.Remove(ind);
    }
}
