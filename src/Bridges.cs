/*
 * Runs the bridges game mode. The finish panel turns the destroyed-enemy count into a percentage,
 * then chooses the win or lose panel and whether to offer a rewarded ad. When the added power
 * starts, BridgesAddedPower blocks the last used lane, places the crowd at the last activated
 * enemy's z, makes the camera follow it and pulses material emission. The crowd walks forward and
 * pushes its enemy back. At an enemy-area checkpoint it stops and, after an idle time, hides
 * itself and raises the added-power-disabled event, which unblocks the lane and restores
 * materials. Checkpoints destroy non-enemy vehicles in the enemy area and end the game when an
 * enemy reaches the rev checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region [BridgesFinishUI]
public class BridgesFinishUI : GameFinishUI
{
    public UnityEngine.UI.Slider LoseProgressPercentSlider;
    public UnityEngine.UI.Text LoseProgressPercent;
    public GameObject LoseRewardedAdObjectWrapper;

    public UnityEngine.UI.Slider WinProgressPercentSlider;
    public UnityEngine.UI.Text WinProgressPercent;
    public GameObject WinRewardedAdObjectWrapper;
    private void Awake()
    {
        FinishUIAwake();
    }
    private void OnEnable()
    {
        // With no scene manager the method returns before touching any text, so both panels keep
        // whatever values they already had.
        if (BridgesSceneManager.Instance == null)
        {
            return;
        }
        // Adds up Count over every enemy definition; the division below needs this total to be
        // nonzero.
        int allCount = 0;
        foreach (VehicleDefinition vDef in VehiclesDefinitions.EnemiesDefinition)
        {
            allCount += vDef.Count;
        }
        // Multiplying before dividing keeps the integer result meaningful: 7 destroyed of 20 gives
        // 700 / 20 = 35, while 7 / 20 first would give 0.
        int percent = 100 * BridgesSceneManager.Instance.DestroyedEnemiesCount / allCount;
        FinisUIEnabled(percent);
        // Below WinThreshold the lose panel is filled; at or above it the win panel is.
        if (percent < GeneralSettings.WinThreshold)
        {
            LoseProgressPercent.text = percent.ToString() + "%";
            LoseProgressPercentSlider.value = percent;
            // The ad offer is hidden once a rewarded ad has been used in this run or when none is
            // ready.
            if (BridgesSceneManager.Instance.HasUsedRewardedAd || !AdsManager.IsRewardedAdReady())
            {
                LoseRewardedAdObjectWrapper.SetActive(false);
            }
            else
            {
                LoseRewardedAdObjectWrapper.SetActive(true);
            }
        }
        else
        {
            WinProgressPercent.text = percent.ToString() + "%";
            WinProgressPercentSlider.value = percent;
            // The win-side ad wrapper is optional; when it is null the ad step is skipped.
            if(WinRewardedAdObjectWrapper != null) {
                // On a win of 90% or more the ad is always hidden; below that, the same used/ready
                // rule as the lose side applies.
                if (percent < 90) {
                    if (BridgesSceneManager.Instance.HasUsedRewardedAd || !AdsManager.IsRewardedAdReady())
                    {
                        WinRewardedAdObjectWrapper.SetActive(false);
                    }
                    else
                    {
                        WinRewardedAdObjectWrapper.SetActive(true);
                    }
                }
                else
                {
                    WinRewardedAdObjectWrapper.SetActive(false);
                }
            }
        }
    }
    private void OnDisable()
    {
        FinisUIDisabled();
    }
}
#endregion
#region [BridgesPoints]
[System.Serializable]
public class BridgesPoints
{
    public Transform EnemyPoint;
    public Transform RevolutionsPoint;
    public List<Transform> Lanes;
}
#endregion
#region [BridgesCrowd]
public class BridgesCrowd : MonoBehaviour
{
    public float CurrentSpeed;
    public List<BridgesCrowdMan> People;
    public BridgesEnemyVehicle Enemy;
    /// <summary>
    /// Units per second along the crowd's local z; StartMoving ramps up to this value and
    /// StopMoving ramps down from it.
    /// </summary>
    private float MaxSpeed = 10.0f;
    private float TransitionSeconds = 0.5f;
    public static BridgesCrowd Instance;
    private void Awake()
    {
        // Registers the instance and hides the crowd at once, so it stays invisible until
        // BridgesAddedPower calls Enable.
        Instance = this;
        Disable();
    }
    private void OnDestroy()
    {
        Instance = null;
    }
    public void Enable()
    {
        gameObject.SetActive(true);
        foreach (BridgesCrowdMan man in People)
        {
            // Restarts each man's base-layer clip at a random offset so the crowd does not animate
            // in lockstep.
            AnimatorClipInfo[] clipInfo = man.Anim.GetCurrentAnimatorClipInfo(0);
            if (clipInfo.Length > 0)
            {
                AnimationClip clip = clipInfo[0].clip;
                man.Anim.Play(clip.name, 0, clip.length * Random.Range(0f, 1f));
            }
        }
        Move();
    }
    public void Disable()
    {
        Stop();
        gameObject.SetActive(false);
    }
    void FixedUpdate()
    {
        // Speed is scaled by the fixed timestep: at 10 units/s and a 0.02 s step the crowd
        // advances 0.2 units per physics step.
        if (GameSceneManager.GameIsPlaying && CurrentSpeed > 0)
        {
            transform.Translate(new Vector3(0, 0, CurrentSpeed * Time.fixedDeltaTime), Space.Self);
        }
    }
    public void Move()
    {
        StartCoroutine(StartMoving());
    }
    IEnumerator StartMoving()
    {
        int start = GameManager.GetTimeStamp();
        float elapsedTime = 0;
        while (elapsedTime < TransitionSeconds)
        {
            // Linear ramp: 0.25 s into the 0.5 s transition the speed is 5, and layer 1's weight
            // is 0.5 * 5 / 10 = 0.25, reaching 0.5 at full speed.
            CurrentSpeed = Mathf.Lerp(0, MaxSpeed, elapsedTime / TransitionSeconds);
            foreach (BridgesCrowdMan man in People)
            {
                man.Anim.SetLayerWeight(1, 0.5f * CurrentSpeed / MaxSpeed);
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop exits before the lerp reaches 1, so the speed is snapped to MaxSpeed here.
        CurrentSpeed = MaxSpeed;
    }
    public void Stop()
    {
        StartCoroutine(StopMoving());
    }
    IEnumerator StopMoving()
    {
        // Starts the ramp from the current speed, so a stop issued mid-acceleration eases down
        // from that partial speed.
        float from = CurrentSpeed;
        float elapsedTime = 0;
        while (elapsedTime < TransitionSeconds)
        {
            CurrentSpeed = Mathf.Lerp(from, 0, elapsedTime / TransitionSeconds);
            foreach (BridgesCrowdMan man in People)
            {
                man.Anim.SetLayerWeight(1, 0.5f * CurrentSpeed / MaxSpeed);
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        CurrentSpeed = 0;
    }
    void OnTriggerEnter(Collider col)
    {
        // Keeps the first enemy vehicle it touches if none is assigned yet, then drives that
        // vehicle back at the crowd's max speed.
        if (col.gameObject.layer == LayerMask.NameToLayer("EnemyVehicle"))
        {
            if (Enemy == null)
            {
                Enemy = col.gameObject.GetComponent<BridgesEnemyVehicle>();
            }
            // The Unity object test is false both when the component is missing and when the
            // object has been destroyed.
            if (Enemy)
            {
                Enemy.Vehicle.DriveBack(MaxSpeed);
            }
        }
        else if (col.gameObject.layer == LayerMask.NameToLayer("CheckPoint"))
        {
            // Any collider on the CheckPoint layer reaches this point, but only one with a
            // BridgesEnemiesAreaCheckPoint makes the crowd stop.
            BridgesEnemiesAreaCheckPoint checkPoint = col.gameObject.GetComponent<BridgesEnemiesAreaCheckPoint>();
            if (checkPoint != null)
            {
                Stop();
                // A new enemy is scheduled 3 s later only while an enemy is still attached;
                // BridgesAddedPower sets Enemy to null when that vehicle is destroyed.
                if (Enemy != null)
                {
                    Enemy.Vehicle.StopNow();
                    StartCoroutine(BridgesSceneManager.Instance.SendNewEnemyAfterWhile(3.0f));
                }
                StartCoroutine(DisableAfterWhile());
            }
        }
    }
    IEnumerator DisableAfterWhile()
    {
        yield return new WaitForSeconds(BridgesSettings.AddedPowerCrowdsIdleTime);
        Debug.Log("Disable Crowds now");
        // After the idle wait, an attached enemy that still has health is handed to the scene
        // manager as NextEnemy.
        if (Enemy && Enemy.Vehicle.Health.CurrentHealth > 0)
        {
            BridgesSceneManager.Instance.NextEnemy = Enemy;
        }
        Disable();
        // Raising this event makes BridgesAddedPower unblock its lane, release the enemy and
        // restore the materials.
        GamePlayAddedPower.TriggerOnAddedPowerDisabled();
    }
}
#endregion
#region [BridgesCrowdMan]
public class BridgesCrowdMan : MonoBehaviour
{
    public enum BridgesCrowdManType
    {
        Normal,
        Angry,
        Waving,
        HoldingFlag
    }
    public Animator Anim;
    public BridgesCrowdManType Type;
    private void OnEnable()
    {
        // A Normal man sets no bool and keeps the default animation.
        if (Type == BridgesCrowdManType.Angry)
        {
            Anim.SetBool("Angry", true);
        }
        else if (Type == BridgesCrowdManType.Waving)
        {
            Anim.SetBool("Waving", true);
        }
        else if (Type == BridgesCrowdManType.HoldingFlag)
        {
            Anim.SetBool("HoldingFlag", true);
        }
        // Gives layer 1 a random start offset too, and the coroutine below fires CanAnimate after
        // a random 0.1 to 3 s, so the men start at different times.
        AnimatorClipInfo[] clipInfo = Anim.GetCurrentAnimatorClipInfo(1);
        if (clipInfo.Length > 0)
        {
            AnimationClip clip = clipInfo[0].clip;
            Anim.Play(clip.name, 1, Random.Range(0f, clip.length));
        }
        StartCoroutine(TriggerAnimationAfterWhile());
    }
    IEnumerator TriggerAnimationAfterWhile()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 3.0f));
        Anim.SetTrigger("CanAnimate");
    }
}
#endregion
#region [BridgesCheckPoint]
public class BridgesCheckPoint : MonoBehaviour
{
    public enum BridgesCheckPointType
    {
        Rev,
        Enemy
    }
    public BridgesCheckPointType Type;
}
#endregion
#region [BridgesEnemiesAreaCheckPoint]
public class BridgesEnemiesAreaCheckPoint : BridgesCheckPoint
{
    void OnTriggerEnter(Collider col)
    {
        // Only a rev-layer vehicle entering an Enemy-type checkpoint is destroyed, and only when
        // its definition does not mark it as an enemy.
        if (col.gameObject.layer == LayerMask.NameToLayer("RevVehicle"))
        {
            Vehicle vehicle = col.gameObject.GetComponent<Vehicle>();
            if (vehicle && Type == BridgesCheckPointType.Enemy && !vehicle.Definition.IsEnemy)
            {
                vehicle.Health.Destroy();
            }
        }
    }
}
#endregion
#region [BridgesLoseCheckPoint]
public class BridgesLoseCheckPoint : BridgesCheckPoint
{
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("EnemyVehicle"))
        {
            Vehicle vehicle = col.gameObject.GetComponent<Vehicle>();
            // An enemy vehicle reaching a Rev-type lose checkpoint ends the game.
            if (Type == BridgesCheckPointType.Rev && vehicle.Definition.IsEnemy)
            {
                BridgesSceneManager.Instance.EndGame();
            }
        }
    }
}
#endregion
#region [BridgesAddedPower]
public class BridgesAddedPower : MonoBehaviour
{
    public BridgesCrowd Crowd;
    public List<ParliamentAddedPowerMaterial> MaterialItems;
    public Color Color1;
    public Color Color2;

    /// <summary>
    /// -1 means no lane is blocked; OnAddedPowerDisabled unblocks a lane only when this is 0 or
    /// more.
    /// </summary>
    private int BlockingLane = -1;
    private int EmissionMapPropertyID;
    private int EmissionColorPropertyID;

    private void Awake()
    {
        // Subscribes to static events, so OnDestroy must unsubscribe to keep the handlers from
        // outliving this component.
        GamePlayAddedPower.OnAddedPowerEnabled += OnAddedPowerEnabled;
        GamePlayAddedPower.OnAddedPowerDisabled += OnAddedPowerDisabled;
        EmissionMapPropertyID = Shader.PropertyToID("_EmissionMap");
        EmissionColorPropertyID = Shader.PropertyToID("_EmissionColor");
        // Saves each material's emission color, map and keyword state so OnAddedPowerDisabled can
        // put them back.
        foreach (ParliamentAddedPowerMaterial item in MaterialItems)
        {
            item.OriginalColor = item.Material.GetColor(EmissionColorPropertyID);
            item.OriginalEmissionMap = item.Material.GetTexture(EmissionMapPropertyID);
            item.OriginalColorWithEmission = item.Material.IsKeywordEnabled("_EMISSION");
        }
    }
    IEnumerator AnimateColorChange()
    {
        foreach (ParliamentAddedPowerMaterial item in MaterialItems)
        {
            // Turns emission on and clears the emission map so only the pulsing color drives the
            // glow.
            item.Material.EnableKeyword("_EMISSION");
            item.Material.SetTexture(EmissionMapPropertyID, null);
        }
        while (GamePlayAddedPower.IsUsingAddedPower)
        {
            foreach (ParliamentAddedPowerMaterial item in MaterialItems)
            {
                // PingPong(Time.time, 1) goes from 0 to 1 and back every 2 s: at Time.time 1.5 it
                // returns 0.5, halfway between Color1 and Color2.
                item.Material.SetColor(EmissionColorPropertyID, Color.Lerp(Color1, Color2, Mathf.PingPong(Time.time, 1)));
            }
            yield return null;
        }
    }
    void Update()
    {
        // Keys a and b call the handlers directly, without going through the GamePlayAddedPower
        // events.
        if (Input.GetKeyUp("a"))
        {
            OnAddedPowerEnabled();
        }
        else if (Input.GetKeyUp("b"))
        {
            OnAddedPowerDisabled();
        }
    }
    void OnAddedPowerEnabled()
    {
        StartCoroutine(AnimateColorChange());
        Vector3 RevPosition = BridgesSceneManager.Instance.Points.RevolutionsPoint.transform.position;
        // Stores the blocked index so the same lane is unblocked later.
        BlockingLane = BridgesSceneManager.Instance.LastUsedLaneIndex;
        BridgesSceneManager.Instance.BlockLane(BlockingLane);
        Debug.Log("BlockingLane=" + BlockingLane + " (z=" + BridgesSceneManager.Instance.Points.Lanes[BlockingLane].position.z + "), LastActivatedEnemyVehicle.z = " + VehiclesManager.Instance.LastActivatedEnemyVehicle.transform.position.z);
        // Attaches the last activated enemy to the crowd and subscribes to its destruction, so the
        // crowd drops the reference if the vehicle dies first.
        Crowd.Enemy = VehiclesManager.Instance.LastActivatedEnemyVehicle.gameObject.GetComponent<BridgesEnemyVehicle>();
        Crowd.Enemy.Vehicle.Health.OnItemDestroyed += OnEnemyVehicleDestroyed;
        // Takes x and y from the revolutions point and z from the enemy, so the crowd starts level
        // with the enemy.
        Crowd.transform.position = new Vector3(RevPosition.x, RevPosition.y, VehiclesManager.Instance.LastActivatedEnemyVehicle.transform.position.z);
        Crowd.Enable();
        BridgesCameraScript.Instance.Enemy = Crowd.transform;
        BridgesCameraScript.Mode = BridgesCameraMode.FollowingCrowds;
    }
    void OnEnemyVehicleDestroyed()
    {
        Debug.Log("Crowd's Attached enemy is destroyed");
        if (Crowd.Enemy != null)
        {
            Crowd.Enemy.Vehicle.Health.OnItemDestroyed -= OnEnemyVehicleDestroyed;
            Crowd.Enemy = null;
        }
    }
    void OnAddedPowerDisabled()
    {
        // This handler also runs from OnDestroy, so it checks that the scene manager still exists
        // before unblocking.
        if (BlockingLane >= 0 && BridgesSceneManager.Instance)
        {
            BridgesSceneManager.Instance.UnBlockLane(BlockingLane);
        }
        if (Crowd.Enemy != null)
        {
            Crowd.Enemy.Vehicle.Health.OnItemDestroyed -= OnEnemyVehicleDestroyed;
            Crowd.Enemy = null;
        }
        foreach (ParliamentAddedPowerMaterial item in MaterialItems)
        {
            item.Material.SetColor(EmissionColorPropertyID, item.OriginalColor);
            if (item.OriginalColorWithEmission)
            {
                item.Material.EnableKeyword("_EMISSION");
            }
            else
            {
                item.Material.DisableKeyword("_EMISSION");
            }
            item.Material.SetTexture(EmissionMapPropertyID, item.OriginalEmissionMap);
        }
    }
    void OnDestroy()
    {
        GamePlayAddedPower.OnAddedPowerDisabled -= OnAddedPowerDisabled;
        GamePlayAddedPower.OnAddedPowerEnabled -= OnAddedPowerEnabled;
        if (Crowd.Enemy != null)
        {
            Crowd.Enemy.Vehicle.Health.OnItemDestroyed -= OnEnemyVehicleDestroyed;
        }
        // Restores the materials and lane after unsubscribing from both events.
        OnAddedPowerDisabled();
    }
}
#endregion
#region [BridgesCameraScript]
public class BridgesCameraScript : MonoBehaviour
{
    /// <summary>
    /// Static and shared: BridgesAddedPower switches it to FollowingCrowds, and Awake resets it to
    /// Intro.
    /// </summary>
    public static BridgesCameraMode Mode;
    public Transform Enemy;
    /// <summary>
    /// The offsets are in the target's local space; LateUpdate turns them into world positions with
    /// TransformPoint.
    /// </summary>
    public Vector3 IntroOffsetToEnemy = new Vector3(-90, 40, 90);
    public Vector3 OffsetToEnemy = new Vector3(-90, 80, 90);
    public Vector3 OffsetToCrowds = new Vector3(90, 100, -90);

    public float FollowingEnemySmoothTime = 5;
    public float RotationSpeed = 0.8f;

    private Vector3 velocity = Vector3.zero;
    private Animator Animator;
    public static BridgesCameraScript Instance;
    private void Awake()
    {
        Instance = this;
        Animator = GetComponent<Animator>();
        // In Intro mode LateUpdate does nothing, so the Animator alone drives the camera.
        BridgesCameraScript.Mode = BridgesCameraMode.Intro;
    }
    private void LateUpdate()
    {
        if (GameSceneManager.GameIsPlaying)
        {
            if (Mode == BridgesCameraMode.FollowingEnemy || Mode == BridgesCameraMode.FollowingEnemyClose || Mode == BridgesCameraMode.FollowingCrowds)
            {
                // The Animator is switched off in the following modes so its animation does not
                // override the scripted position.
                if (Animator.enabled)
                {
                    Animator.enabled = false;
                }
                if (Enemy != null)
                {
                    Vector3 OffsetToEnemyTransformed;
                    if (BridgesCameraScript.Mode == BridgesCameraMode.FollowingEnemy)
                    {
                        OffsetToEnemyTransformed = Enemy.TransformPoint(OffsetToEnemy);
                    }
                    else if (BridgesCameraScript.Mode == BridgesCameraMode.FollowingCrowds)
                    {
                        OffsetToEnemyTransformed = Enemy.TransformPoint(OffsetToCrowds);
                    }
                    else
                    {
                        OffsetToEnemyTransformed = Enemy.TransformPoint(IntroOffsetToEnemy);
                    }
                    // SmoothDamp uses the velocity field as state between frames; a smooth time of
                    // 5 s gives a slow catch-up.
                    transform.position = Vector3.SmoothDamp(transform.position, OffsetToEnemyTransformed, ref velocity, FollowingEnemySmoothTime);
                    Quaternion targetRotation = Quaternion.LookRotation(Enemy.position - transform.position);
                    // Turns a fixed fraction of the remaining angle each frame: at 0.8 and 60 fps
                    // that is about 1.3% per frame.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, RotationSpeed * Time.deltaTime);
                }
            }
        }
    }
}
#endregion
