/*
 * Drives a pooled vehicle along the x axis and reacts to hits from other vehicles and tools. While
 * gas is on, FixedUpdate ramps DestinationSpeed toward MaxSpeed, or toward -DriveBackSpeed when
 * driving back, and writes it into the rigidbody velocity. Collisions clamp the impulse and raise
 * OnVehicleCollision or OnVehicleToolCollision. The handlers subscribed in Awake lower health and
 * call Push, which cuts gas until RepassGasNow turns it back on. SetHealthComponent and
 * SetRigidBodyComponent must run before any hit, Push, Reset or play. Destruction disables the
 * vehicle and plays effects, and after seven seconds the vehicle is hidden and restored to its
 * starting state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class Vehicle : MonoBehaviour
{
    /// <summary>
    /// Assigned only through SetHealthComponent; Reset, Push and the collision handler use it
    /// without a null check.
    /// </summary>
    public VehicleHealth Health { get; private set; }
    CompassUI RelatedCompass;
    Rigidbody RB;
    /// <summary>
    /// Only IsPassingGas starts true; IsEnabled stays false until Enable. FixedUpdate drives the
    /// rigidbody only while both are true, and otherwise the vehicle moves under physics alone.
    /// </summary>
    public bool IsEnabled, IsPassingGas = true;
    /// <summary>
    /// DestinationSpeed is the driven speed measured along the drive direction, not a world-axis
    /// velocity, and it stays between -DriveBackSpeed and MaxSpeed.
    /// </summary>
    public float MaxSpeed = 10, DestinationSpeed, DriveBackSpeed = 3;
    [NonSerialized]
    public DriveDirection Direction;
    public enum DriveDirection
    {
        Negative,
        Positive,
    }
    /// <summary>
    /// Measured each fixed step from the change in rigidbody position rather than read from the
    /// rigidbody. It feeds the wheel spin, the coasting speed and the re-gas check.
    /// </summary>
    public Vector3 Velocity;
    public int Attack;
    Vector3 LastPos;
    /// <summary>
    /// Awake adds this vehicle's own damage-and-push handlers to the first two delegates. Every
    /// subscriber runs on each hit.
    /// </summary>
    public VehiclesManager.VehicleCollision OnVehicleCollision;
    public VehiclesManager.VehicleToolCollision OnVehicleToolCollision;
    public VehiclesManager.VehicleEnable OnVehicleEnabled;
    public List<Transform> Wheels, Lights;
    [NonSerialized]
    public GameObject Vehicle3DModel;
    public Animator Anim;
    BoxCollider Collider;
    public bool IsDrivingBack = false;
    AudioSourceItem BrakesAudioSource;
    Material VehicleBodyMaterial;
    public GameObject VehcicleBody;
    /// <summary>
    /// Reference to the running delayed second-push coroutine, kept so OnCollisionExit can stop it.
    /// </summary>
    IEnumerator SecondPushInsurance;
    public VehicleDefinition Definition;
    ParticleSystem SmokeEffectParticles;

    [NonSerialized]
    public Texture MainTexture;
    /// <summary>
    /// Swapped onto the body material when health falls below 60 and at destruction; MainTexture
    /// keeps the original for Reset.
    /// </summary>
    public Texture PartlyDestroyedTexture, DestroyedTexture;


    public Text GainedPointsText;
    public AudioSource DriveAudioSource;

    HealthSlider HealthSlider;
    [NonSerialized]
    public UnityEngine.Canvas Canvas;
    public List<GameObject> Chains;

    void Awake()
    {
        transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        // Child 0 is taken as the visual model. Its Animator receives the Explode trigger, and
        // Reset zeroes its local position and rotation.
        Vehicle3DModel = transform.GetChild(0).gameObject;

        Anim = Vehicle3DModel.GetComponent<Animator>();
        // SetColliderComponent can replace this later.
        Collider = GetComponent<BoxCollider>();

        // Seeds the previous position so the first Velocity measurement is not taken against the
        // world origin.
        LastPos = transform.position;
        OnVehicleCollision += OnVehicleCollisionMethod;
        OnVehicleToolCollision += OnVehicleToolCollisionMethod;
        if (VehcicleBody != null)
        {
            // material is this renderer's own copy, so texture and emission changes show on this
            // vehicle alone. Reset has to restore it for the next use from the pool.
            VehicleBodyMaterial = VehcicleBody.GetComponent<Renderer>().material;
            if (VehicleBodyMaterial != null)
            {
                MainTexture = VehicleBodyMaterial.mainTexture;
            }
        }
    }

    private void OnVehicleToolCollisionMethod(VehicleTool Other, Vector3 ForceDirection)
    {
        Push(ForceDirection, Other.Definition.FreezingSeconds);
    }

    void Start()
    {
    }

    void OnVehicleCollisionMethod(Vehicle Other, Vector3 ForceDirection)
    {
        var Att = Other.Attack;
        // An enemy hit by a non-enemy vehicle while added power is active takes extra damage. For
        // example, Attack 10 plus an increase of 5 removes 15 health.
        if (GamePlayAddedPower.IsUsingAddedPower && (!Other.Definition.IsEnemy) && Definition.IsEnemy)
        {
            Att += BridgesSettings.RevAttackIncreaseInAddedPower;
        }
        // Damage is applied before Push, so Push sees the lowered CurrentHealth and schedules no
        // re-gas once it is 0 or less.
        Health.ItemIsHit(Att);
        Push(ForceDirection);
    }

    public void SetHealthComponent(VehicleHealth HealthComponent)
    {
        Health = HealthComponent;
        // Both subscriptions are removed in OnDestroy.
        Health.OnItemDestroyed += OnVehicleDestroyed;
        Health.OnHealthChanged += OnVehicleHealthChanged;
    }

    /// <summary>
    /// The compass shows the value with a % suffix. Below 60 the body gets the partly destroyed
    /// texture. The compass sprite becomes the destroyed one below 30 and the partly one from 30 up
    /// to 60. For example, 45 gives the partly texture and the partly sprite, while 20 gives the
    /// partly texture and the destroyed sprite.
    /// </summary>
    private void OnVehicleHealthChanged(float _LastFrameHealth, float _Health)
    {
        if (HealthSlider != null)
        {
            HealthSlider.Set(_Health);
        }
        if (RelatedCompass != null)
        {
            RelatedCompass.SetText(_Health + "%");
        }
        if (_Health < 60 && VehicleBodyMaterial != null && PartlyDestroyedTexture != null)
        {
            VehicleBodyMaterial.mainTexture = PartlyDestroyedTexture;
        }
        if (RelatedCompass != null)
        {
            if (_Health < 30)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.DestroyedCompass);
            }
            else if (_Health < 60)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.PartlyCompass);
            }
        }
    }

    /// <summary>
    /// Returns the vehicle to its pool state after HideAndReset: gas on, no driving back, original
    /// texture with emission, collider and lights on, health reset, and the child model back at its
    /// local origin. It neither reactivates the object nor re-enables the component; Enable does
    /// that.
    /// </summary>
    void Reset()
    {
        IsPassingGas = true;
        IsDrivingBack = false;
        if (VehicleBodyMaterial != null)
        {
            if (MainTexture != null)
            {
                VehicleBodyMaterial.mainTexture = MainTexture;
            }
            VehicleBodyMaterial.EnableKeyword("_EMISSION");
        }
        Collider.enabled = true;
        if (Lights != null)
        {
            foreach (var item in Lights)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
        Health.Reset();
        Vehicle3DModel.transform.localPosition = Vector3.zero;
        Vehicle3DModel.transform.localRotation = Quaternion.identity;
    }

    public void SetRigidBodyComponent(Rigidbody RBComponent)
    {
        RB = RBComponent;
    }
    public void SetColliderComponent(BoxCollider BoxCollider)
    {
        Collider = BoxCollider;
    }

    /// <summary>
    /// Runs when the health component reports destruction. Disable starts the 0.1 s collider
    /// shutdown and stops driving. Then the explosion animation, sound, effects and camera shake
    /// play, and HideAfterWhileAndReset hides the vehicle seven seconds later. Disable turns off
    /// only this component, not the game object, so the coroutines started here keep running.
    /// </summary>
    void OnVehicleDestroyed()
    {
        Disable();
        if (Anim != null)
        {
            Anim.SetTrigger("Explode");
        }
        StartCoroutine(HideAfterWhileAndReset());
        if (AudioSourcesManager.Instance)
        {
            AudioSourcesManager.Instance.PlaySound(BridgesSceneManager.Instance.ExplosionAudioClip, 0.7f);
        }
        if (VehicleBodyMaterial != null)
        {
            if (DestroyedTexture != null)
            {
                VehicleBodyMaterial.mainTexture = DestroyedTexture;
            }
            VehicleBodyMaterial.DisableKeyword("_EMISSION");
        }
        if (Lights != null)
        {
            foreach (var item in Lights)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        // Explosion and smoke come from the shared particle pool; the explosion is placed 5 units
        // above the vehicle.
        var Exp = ParticleSystemManager.Instance.GetParticles("Explosion");
        Exp.transform.position = transform.position + new Vector3(0, 5, 0);
        Exp.gameObject.SetActive(true);
        Exp.Play();
        StartCoroutine(SmokeEffect());
        CameraShake.Instance.ShakeCamera(1, 0.4f);
    }

    /// <summary>
    /// Keeps the pooled smoke 3 units above the body for about four seconds, moving it every 0.1 s
    /// until the counter passes 4, roughly 40 moves. After that the smoke stays where it is and
    /// keeps playing until HideAfterWhileAndReset stops it.
    /// </summary>
    IEnumerator SmokeEffect()
    {
        SmokeEffectParticles = ParticleSystemManager.Instance.GetParticles("Smoke");
        SmokeEffectParticles.gameObject.SetActive(true);
        var em = SmokeEffectParticles.emission;
        em.rateOverTime = 1;
        SmokeEffectParticles.Play();
        float counter = 0, updateInterval = 0.1f;
        while (counter <= 4)
        {
            SmokeEffectParticles.transform.position = VehcicleBody.transform.position + new Vector3(0, 3, 0);
            counter += updateInterval;
            yield return new WaitForSeconds(updateInterval);
        }
    }

    IEnumerator HideAfterWhileAndReset()
    {
        // Seven seconds outlasts the four-second smoke follow before the object is hidden.
        yield return new WaitForSeconds(7);
        if (SmokeEffectParticles != null)
        {
            SmokeEffectParticles.Stop();
            SmokeEffectParticles = null;
        }
        HideAndReset();
    }

    public void HideAndReset()
    {
        // Deactivating the object also stops its running coroutines, so no pending re-gas or
        // second push carries over into the next use.
        gameObject.SetActive(false);
        Reset();
    }
    /// <summary>
    /// Takes the vehicle out of play without hiding it. The collider turns off 0.1 s later, the
    /// compass is detached, the UI is hidden and driving stops. Because the component is disabled,
    /// FixedUpdate no longer runs.
    /// </summary>
    public void Disable()
    {
        StartCoroutine(DisableColliderAfterWhile(0.1f));
        if (RelatedCompass != null)
        {
            RelatedCompass.Detatch();
            RelatedCompass = null;
        }
        DisableCanvas();
        IsEnabled = false;
        if (DriveAudioSource)
        {
            DriveAudioSource.Stop();
        }
        this.enabled = false;
    }

    /// <summary>
    /// Stops the engine sound and removes the health subscriptions, so the handlers here stop
    /// receiving health events.
    /// </summary>
    void OnDestroy()
    {
        if (DriveAudioSource)
        {
            DriveAudioSource.Stop();
        }
        if (Health != null)
        {
            Health.OnItemDestroyed -= OnVehicleDestroyed;
            Health.OnHealthChanged -= OnVehicleHealthChanged;
        }
    }

    IEnumerator DisableColliderAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        Collider.enabled = false;
    }
    private void EnableCanvas()
    {
        if (Canvas != null)
        {
            Canvas.gameObject.SetActive(true);
        }
        if (HealthSlider != null)
        {
            HealthSlider.Enable();
        }
    }
    private void DisableCanvas()
    {
        if (Canvas != null)
        {
            Canvas.gameObject.SetActive(false);
        }
        if (HealthSlider != null)
        {
            HealthSlider.Disable();
        }
    }
    /// <summary>
    /// Takes a compass from CompassManager and points it at this vehicle; Disable detaches it and
    /// clears the reference.
    /// </summary>
    public void AttachCompass()
    {
        RelatedCompass = CompassManager.Instance.GetCompass();
        RelatedCompass.SetDestination(transform);
        RelatedCompass.PositionSpeed = 0;
    }
    /// <summary>
    /// Puts a pooled vehicle into play. With WithCompass false, the health canvas is hidden and no
    /// compass is attached, so health changes update neither.
    /// </summary>
    public void Enable(bool WithCompass = true)
    {
        if (WithCompass)
        {
            AttachCompass();
            EnableCanvas();
        }
        else
        {
            DisableCanvas();
        }
        gameObject.SetActive(true);
        Collider.enabled = true;
        IsEnabled = true;
        if (DriveAudioSource)
        {
            DriveAudioSource.Play();
        }
        this.enabled = true;
    }

    /// <summary>
    /// Clears the gas and drive-back flags. FixedUpdate then stops writing velocity, and the
    /// vehicle slows under physics alone.
    /// </summary>
    public void StopNow()
    {
        IsPassingGas = false;
        IsDrivingBack = false;
    }
    public void StopSlowly()
    {
        IsPassingGas = false;
        IsDrivingBack = false;
    }
    /// <summary>
    /// Speed becomes the backward top speed. FixedUpdate ramps toward -Speed at Speed /
    /// SecondsToReachMaxSpeed per second.
    /// </summary>
    public void DriveBack(float Speed)
    {
        IsDrivingBack = true;
        IsPassingGas = true;
        DriveBackSpeed = Speed;
    }

    /// <summary>
    /// Runs only while the game is playing. Otherwise speed, Velocity and wheel rotation do not
    /// update, and LastPos keeps its old value.
    /// </summary>
    void FixedUpdate()
    {
        if (GameSceneManager.GameIsPlaying)
        {
            if (IsEnabled && IsPassingGas)
            {
                if (IsDrivingBack)
                {
                    // Example: DriveBackSpeed 3 and SecondsToReachMaxSpeed 2 give 1.5 per second,
                    // so going from a forward 10 to -3 takes 13 / 1.5, about 8.7 s.
                    float Step = DriveBackSpeed / BridgesSettings.SecondsToReachMaxSpeed;
                    DestinationSpeed = Mathf.MoveTowards(DestinationSpeed, -DriveBackSpeed, Step * Time.fixedDeltaTime);
                    DestinationSpeed = Mathf.Clamp(DestinationSpeed, -DriveBackSpeed, MaxSpeed);
                }
                else
                {
                    // Example: MaxSpeed 10 and SecondsToReachMaxSpeed 2 give 5 per second. At a
                    // 0.02 s fixed step the speed grows by 0.1 per step and reaches 10 after 100
                    // steps.
                    float Step = MaxSpeed / BridgesSettings.SecondsToReachMaxSpeed;
                    DestinationSpeed = Mathf.MoveTowards(DestinationSpeed, MaxSpeed, Step * Time.fixedDeltaTime);
                    DestinationSpeed = Mathf.Clamp(DestinationSpeed, 0, MaxSpeed);
                }
                var Speed = DestinationSpeed;
                if (Direction == DriveDirection.Negative)
                {
                    Speed *= -1;
                }
                // Overwrites the whole velocity, so y and z are 0 every step while driving. Push
                // turns gas off before adding force, which is what lets its impulse take effect.
                RB.velocity = new Vector3(Speed, 0, 0);
            }
            else
            {
                // While stopped or pushed, the target speed follows the measured velocity along
                // the drive direction so that speeding up again starts from the current speed. The
                // clamp at 0 drops any backward motion.
                DestinationSpeed = Direction == DriveDirection.Negative ? -Velocity.x : Velocity.x;
                DestinationSpeed = Mathf.Clamp(DestinationSpeed, 0, MaxSpeed);
            }
            // Displacement since the last fixed step times 50; with Unity's default 0.02 s fixed
            // step that is units per second.
            Velocity = (RB.position - LastPos) * 50;
            LastPos = RB.position;
            if (Wheels != null)
            {
                foreach (var item in Wheels)
                {
                    if (item != null)
                    {
                        // Each wheel turns by Velocity.x degrees per step about its local x axis,
                        // so motion toward -x spins the wheels the other way.
                        item.Rotate(Velocity.x, 0, 0);
                    }
                }
            }
        }
    }

    internal void SetHealthSlider(HealthSlider slider)
    {
        HealthSlider = slider;
    }

    /// <summary>
    /// The push direction runs from the contact point toward this vehicle's centre, so the push
    /// moves the vehicle away from the contact. The impulse is scaled by 0.9 and clamped between
    /// the manager's minimum and maximum; for example, 20 becomes 18, then is raised to the minimum
    /// or lowered to the maximum if it lies outside them. Vehicle layers raise OnVehicleCollision
    /// and start a second push, the tools layer raises OnVehicleToolCollision, and other layers do
    /// nothing.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        Vector3 Normal = (col.contacts[0].point - transform.position);
        Normal = -Normal.normalized;
        float ImpulseAffection = 0.9f;
        float Impulse = (ImpulseAffection * col.impulse.magnitude);
        if (Impulse < VehiclesManager.Instance.MinimumCollisionForce)
        {
            Impulse = VehiclesManager.Instance.MinimumCollisionForce;
        }
        if (Impulse > VehiclesManager.Instance.MaximumCollisionForce)
        {
            Impulse = VehiclesManager.Instance.MaximumCollisionForce;
        }
        if (col.collider.gameObject.layer == VehiclesManager.EnemyLayer || col.collider.gameObject.layer == VehiclesManager.RevLayer)
        {
            // The handler reads Other.Attack and Other.Definition, so objects on these layers are
            // expected to carry a Vehicle.
            Vehicle Other = col.gameObject.GetComponent<Vehicle>();
            if (OnVehicleCollision != null)
            {
                OnVehicleCollision(Other, Normal * Impulse);
            }
            // If contact lasts five seconds, the same hit and push are raised again;
            // OnCollisionExit cancels this. A newer hit replaces the stored reference.
            SecondPushInsurance = PushAfterWhileIfStillInCollision(Other, Normal * Impulse);
            StartCoroutine(SecondPushInsurance);
        }
        else if (col.collider.gameObject.layer == VehiclesToolsManager.ToolsLayer)
        {
            VehicleTool Other = col.gameObject.GetComponent<VehicleTool>();
            if (OnVehicleToolCollision != null)
            {
                OnVehicleToolCollision(Other, Normal * Impulse);
            }
        }
    }
    void OnCollisionExit(Collision col)
    {
        if (SecondPushInsurance != null)
        {
            StopCoroutine(SecondPushInsurance);
            SecondPushInsurance = null;
        }
    }
    IEnumerator PushAfterWhileIfStillInCollision(Vehicle CollidingVehicle, Vector3 Impulse)
    {
        yield return new WaitForSeconds(5);
        if ((SecondPushInsurance != null) && (OnVehicleCollision) != null)
        {
            OnVehicleCollision(CollidingVehicle, Impulse);
        }
    }
    /// <summary>
    /// Cuts gas before adding the impulse so FixedUpdate does not overwrite the push on the next
    /// step. While health is above 0, car styles play the brake sound. Gas returns after Time
    /// seconds, or, when Time is 0, once the measured speed falls to the re-gas threshold.
    /// </summary>
    public void Push(Vector3 Direction, float Time = 0)
    {
        IsPassingGas = false;
        RB.AddForce(Direction, ForceMode.Impulse);
        if (Health.CurrentHealth > 0)
        {
            if (AudioSourcesManager.Instance && VehiclesManager.Instance.BrakesAudioClip)
            {
                if (Definition.Style == VehiclesManager.VehicleStyle.SmallCar || Definition.Style == VehiclesManager.VehicleStyle.BigCar)
                {
                    BrakesAudioSource = AudioSourcesManager.Instance.PlaySound(VehiclesManager.Instance.BrakesAudioClip, 0.1f);
                }
            }
            if (Time == 0)
            {
                StartCoroutine(RepassGasAfterWhile());
            }
            else
            {
                StartCoroutine(RepassGasAfterWhileSeconds(Time));
            }
        }
    }

    IEnumerator RepassGasAfterWhileSeconds(float time)
    {
        yield return new WaitForSeconds(time);
        RepassGasNow();
    }

    /// <summary>
    /// While Velocity.magnitude is above MinimumVehicleSpeedToRepassGas, it waits 0.5 s and starts
    /// a fresh copy of itself. Gas is restored at the first check at or below the threshold. The
    /// first check runs at once, using the Velocity measured in the last fixed step.
    /// </summary>
    IEnumerator RepassGasAfterWhile()
    {
        if (Velocity.magnitude > BridgesSettings.MinimumVehicleSpeedToRepassGas)
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RepassGasAfterWhile());
        }
        else
        {
            RepassGasNow();
        }
    }

    private void RepassGasNow()
    {
        // Gas is not restored for the vehicle held by BridgesCrowd.Instance.Enemy, so that vehicle
        // stays without gas after a push.
        if ((BridgesCrowd.Instance.Enemy == null) || (this != BridgesCrowd.Instance.Enemy.Vehicle))
        {
            IsPassingGas = true;
            // Cuts the brake sound if it is still playing, then plays the re-gas sound for car
            // styles.
            if (BrakesAudioSource != null && BrakesAudioSource.Source.isPlaying)
            {
                BrakesAudioSource.Stop();
                BrakesAudioSource = null;
            }
            if (AudioSourcesManager.Instance && VehiclesManager.Instance.RepassGasAudioClip)
            {
                if (Definition.Style == VehiclesManager.VehicleStyle.SmallCar || Definition.Style == VehiclesManager.VehicleStyle.BigCar)
                {
                    AudioSourcesManager.Instance.PlaySound(VehiclesManager.Instance.RepassGasAudioClip, 0.4f);
                }
            }
        }
    }
}
