/*
 * Lets the player drag a tool onto the floor, where it stays as a fixed obstacle that vehicles
 * damage. Show activates it as a trigger that follows the pointer, and Update raycasts the mouse
 * onto the Floor layer each frame. Trigger enter and exit keep an overlap count that turns the
 * base red or green. Dropped accepts the spot only with no overlaps and a floor hit, and Enable
 * then makes the collider solid; otherwise the tool is disabled. Destruction frees a tool slot and
 * re-enables the call buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;


public class VehicleTool : MonoBehaviour
{
    public VehicleToolHealth Health { get; private set; }
    public VehicleToolDefinition Definition;
    Rigidbody RB;
    public Collider Collider;
    /// <summary>
    /// IsFollowingTouch is true from Show until Dropped; while it is set, Update moves the tool
    /// under the pointer.
    /// </summary>
    public bool IsEnabled, IsFollowingTouch;
    public int Attack;
    ParticleSystem FireParticle;
    /// <summary>
    /// Number of colliders currently overlapping the trigger during a drag; any nonzero value marks
    /// the spot as blocked.
    /// </summary>
    int CollidingObjectOnDrag;
    Material VehcicleToolBaseMaterial;
    public GameObject VehcicleToolBase;
    public Animator Anim;
    HealthSlider HealthSlider;
    [System.NonSerialized]
    public UnityEngine.Canvas Canvas;
    bool IsPointingOnBridge;
    public VehiclesToolsManager.OnDrop OnDroped;

    /// <summary>
    /// Uses Unity's object truth test, so it is false both when no fire is held and when the held
    /// particle system has been destroyed.
    /// </summary>
    public bool IsOnFire
    {
        get
        {
            if (FireParticle)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Takes a Fire effect from the pool, places it 3 units above the tool and emits 4 particles
    /// per second. The effect does not follow the tool afterward.
    /// </summary>
    internal void Fire()
    {
        if (IsOnFire)
        {
            return;
        }
        FireParticle = ParticleSystemManager.Instance.GetParticles("Fire");
        FireParticle.transform.position = transform.position + new Vector3(0, 3, 0);
        FireParticle.gameObject.SetActive(true);
        var em = FireParticle.emission;
        em.rateOverTime = 4;
        FireParticle.Play();
    }



    void Awake()
    {
        transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        IsFollowingTouch = false;
        if (VehcicleToolBase != null)
        {
            VehcicleToolBaseMaterial = VehcicleToolBase.GetComponent<Renderer>().material;
        }
        else
        {
            Debug.LogError("VehcicleToolBase (" + name + ") is null");
        }
    }
    void Update()
    {
        if (IsFollowingTouch)
        {
            RayCast();
        }
    }
    /// <summary>
    /// Zeroes velocity every physics step so hits from vehicles leave the tool with no velocity.
    /// </summary>
    private void FixedUpdate()
    {
        RB.velocity = Vector3.zero;
    }

    public void SetHealthComponent(VehicleToolHealth HealthComponent)
    {
        Health = HealthComponent;
        Health.OnItemDestroyed += OnVehicleToolDestroyed;
        Health.OnHealthChanged += OnVehicleHealthChanged;
    }

    private void OnVehicleHealthChanged(float _LastFrameHealth, float _Health)
    {
        if (HealthSlider != null)
        {
            HealthSlider.Set(_Health);
        }
    }

    /// <summary>
    /// Frees one slot in VehiclesToolsManager.CurrentActiveTools and re-enables the call buttons
    /// immediately, while Disable hides the tool a frame later.
    /// </summary>
    void OnVehicleToolDestroyed()
    {
        StartCoroutine(Disable());

        VehiclesToolsManager.CurrentActiveTools--;
        VehiclesToolsManager.Instance.EnableCallableVehiclesToolsButtons();
        if (AudioSourcesManager.Instance)
        {
            AudioSourcesManager.Instance.PlaySound(BridgesSceneManager.Instance.ExplosionAudioClip, 0.3f);
        }
        var Exp = ParticleSystemManager.Instance.GetParticles("Explosion");
        Exp.transform.position = transform.position + new Vector3(0, 5, 0);
        Exp.gameObject.SetActive(true);
        Exp.Play();
        CameraShake.Instance.ShakeCamera(0.1f, 0.1f);
    }

    /// <summary>
    /// Casts from the main camera through the mouse position, up to 700 units, against the Floor
    /// layer only. A hit moves the tool to that point; a miss leaves it in place and marks the spot
    /// as invalid for Dropped.
    /// </summary>
    void RayCast()
    {
        RaycastHit HitInfo;
        Ray RayPos = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(RayPos, out HitInfo, 700, LayerMask.GetMask("Floor")))
        {
            Transform TouchedObject = HitInfo.transform;
            transform.position = HitInfo.point;
            IsPointingOnBridge = true;
        }
        else
        {
            IsPointingOnBridge = false;
        }
    }

    public void SetRigidBodyComponent(Rigidbody RBComponent)
    {
        RB = RBComponent;
    }

    /// <summary>
    /// Ends the drag and returns whether the placement was accepted. The spot is rejected if
    /// anything still overlaps the trigger or the last raycast missed the floor; the tool then
    /// plays the wrong-position sound and is disabled. An accepted drop raises OnDroped before
    /// Enable.
    /// </summary>
    public bool Dropped()
    {
        IsFollowingTouch = false;
        if (CollidingObjectOnDrag > 0 || !IsPointingOnBridge)
        {
            if (AudioSourcesManager.Instance)
            {
                AudioSourcesManager.Instance.PlaySound(VehiclesToolsManager.Instance.ToolWrongPositionClip, 0.7f);
            }
            StartCoroutine(Disable());
            return false;
        }
        if (OnDroped != null)
        {
            OnDroped();
        }
        if (AudioSourcesManager.Instance)
        {
            AudioSourcesManager.Instance.PlaySound(VehiclesToolsManager.Instance.ToolEnableClip, 0.7f);
        }
        Enable();
        return true;
    }

    /// <summary>
    /// Returns the tool to its drag setup: overlap count 0, trigger collider, health reset, placed
    /// at the world origin.
    /// </summary>
    public void Reset()
    {
        CollidingObjectOnDrag = 0;
        Collider.isTrigger = true;
        Health.Reset();
        transform.position = Vector3.zero;
    }

    internal void SetHealthSlider(HealthSlider slider)
    {
        this.HealthSlider = slider;
    }

    /// <summary>
    /// Makes the placed tool solid so vehicles collide with it instead of passing through. It also
    /// hides the coloured base used for drag feedback and plays a dust puff 2 units above the tool.
    /// </summary>
    public void Enable()
    {

        if (Anim)
        {
            Anim.SetTrigger("Enable");
        }
        EnableCanvas();
        Collider.isTrigger = false;
        gameObject.SetActive(true);
        if (VehcicleToolBase)
        {
            VehcicleToolBase.SetActive(false);
        }
        var Smoke = ParticleSystemManager.Instance.GetParticles("Dust");
        Smoke.transform.position = transform.position + new Vector3(0, 2, 0);
        Smoke.gameObject.SetActive(true);
        Smoke.Play();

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
    /// Callers must start this with StartCoroutine. It waits one frame, then stops any fire, hides
    /// the UI, sets the Disable trigger, deactivates the object and resets it, so the hidden tool
    /// ends up at the world origin.
    /// </summary>
    public IEnumerator Disable()
    {
        yield return null;
        if (FireParticle)
        {
            TurnOffFire();
        }
        DisableCanvas();
        if (Anim)
        {
            Anim.SetTrigger("Disable");
        }
        gameObject.SetActive(false);
        Reset();

    }

    public void TurnOffFire()
    {
        if (IsOnFire)
        {
            FireParticle.Stop();
            FireParticle = null;
        }
    }

    /// <summary>
    /// Starts a drag: clears the overlap count, colours the base green, makes the collider a
    /// trigger so it overlaps rather than collides, and turns on pointer following.
    /// </summary>
    public void Show()
    {
        CollidingObjectOnDrag = 0;
        if (VehcicleToolBase)
        {
            Color Col = Color.green;
            if (VehcicleToolBaseMaterial)
            {
                VehcicleToolBaseMaterial.color = Col;
            }
            else
            {
                Debug.LogError("VehcicleToolBaseMaterial (" + name + ") is null");
            }
            VehcicleToolBase.SetActive(true);
        }
        Collider.isTrigger = true;
        gameObject.SetActive(true);
        IsFollowingTouch = true;
    }

    /// <summary>
    /// Counts every entering collider but recolours the base red only while dragging.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        CollidingObjectOnDrag++;
        if (VehcicleToolBaseMaterial && IsFollowingTouch)
        {
            Color Col = Color.red;
            VehcicleToolBaseMaterial.color = Col;
        }
    }


    void OnCollisionEnter(Collision col)
    {
        // Damage equals the colliding vehicle's Attack. Trigger colliders get no collision
        // messages, so this runs only after Enable has made the tool solid.
        var Vehicle = col.gameObject.GetComponent<Vehicle>();
        Health.ItemIsHit(Vehicle.Attack);
    }

    void OnTriggerExit(Collider other)
    {
        // The base turns green again only once the last overlapping collider has left.
        CollidingObjectOnDrag--;
        if (CollidingObjectOnDrag == 0 && VehcicleToolBaseMaterial)
        {
            Color Col = Color.green;
            VehcicleToolBaseMaterial.color = Col;
        }
    }
}
