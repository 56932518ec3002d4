/*
 * One damageable part of the parliament. On a hit it takes explosion, shrapnel, smoke and fire
 * particles from the pool, switches on its ParliamentHitPointHealth component, plays sounds and
 * reports to ParliamentHitPointsManager. The health component's events then drive everything else:
 * OnHealthChanged sets emission rates, swaps the healthy model for the interactive one and changes
 * the compass sprite when a threshold is crossed; healing restores the model and awards points;
 * destruction removes the point from the manager. The child ParliamentHitPointTrigger links itself
 * through SetTrigger in its Awake, and its position anchors every particle effect and the compass.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ParliamentHitPoint : MonoBehaviour
{
    /// <summary>
    /// Type chooses between the wall and non-wall destruction clips.
    /// </summary>
    public ParliamentHitPointsManager.HitPointType Type;
    /// <summary>
    /// The pooled systems from the current hit; they are null after a heal until the next hit.
    /// </summary>
    ParticleSystem Smoke;
    ParticleSystem Fire;
    public ParliamentHitPointHealth Health;

    public GameObject HealthyPart;
    public GameObject InterActivePart;
    Animator InterActivePartAnimator;

    public Material InteractiveMaterial;
    Material HealthyMaterial;

    /// <summary>
    /// Particles appear one unit above the trigger's position.
    /// </summary>
    Vector3 ParticlesOffset = new Vector3(0f, 1f, 0f);

    CompassUI RelatedCompass;

    public AudioSource OneTimeAudioSource;
    public AudioSource InteractiveLoopAudioSource;

    /// <summary>
    /// This timestamp of the last hit is used by PlayHealthDecreaseSound to hold back its clip
    /// until more than one timestamp unit has passed since the hit.
    /// </summary>
    int LastHitSince;

    ParliamentHitPointStatistics Statistics;

    ParliamentHitPointTrigger Trigger;
    public Text GainedPointsText;
    [System.NonSerialized]
    public Canvas Canvas;

    private void Awake()
    {
        // Added at runtime and disabled until the first hit; its events are subscribed at the end
        // of Awake.
        Health = gameObject.AddComponent<ParliamentHitPointHealth>();
        Health.enabled = false;
      

        // A child Canvas must exist; it stays hidden until heal points are shown.
        Canvas = GetComponentInChildren<Canvas>();
        Canvas.gameObject.SetActive(false);

        Statistics = GetComponent<ParliamentHitPointStatistics>();
        if (HealthyPart != null)
        {
            HealthyPart.SetActive(true);
            var s = HealthyPart.GetComponent<Renderer>();
            // The original shared material is stored so OnPointHealed can put it back after
            // InteractiveMaterial replaced it.
            HealthyMaterial = s.sharedMaterial;
        }

        if (InterActivePart != null)
        {
            InterActivePartAnimator = InterActivePart.GetComponent<Animator>();
            if (InterActivePartAnimator != null)
            {
                InterActivePartAnimator.ResetTrigger("HealthDecrease");
                InterActivePartAnimator.ResetTrigger("HealthIncrease");
            }
            InterActivePart.SetActive(false);
        }

        Health.OnHealthChanged += OnHealthChanged;
        Health.OnPointDestroyed += OnPointDestroyed;
        Health.OnPointHealed += OnPointHealed;
        Health.OnPointFirstDamaged += OnPointFirstDamaged;
    }

    internal void SetTrigger(ParliamentHitPointTrigger parliamentHitPointTrigger)
    {
        this.Trigger = parliamentHitPointTrigger;
    }

    private void OnPointFirstDamaged()
    {
        // The compass is taken when damage first happens; the threshold branches below, the heal
        // and the destruction all use it and then detach it.
        RelatedCompass = CompassManager.Instance.GetCompass();
        RelatedCompass.SetDestination(Trigger.transform);
        RelatedCompass.PositionSpeed = 0;
    }

    private void OnHealthChanged(float LastFrameHealth, float Health)
    {
        if (RelatedCompass != null)
        {
            // Health is a float, so the text can read like "72.5%".
            RelatedCompass.SetText(Health + "%");
        }

        // At full health, emission and visuals are left as they are.
        if (Health < 100)
        {
            var FireEmissionModule = Fire.emission;
            var SmokeEmissionModule = Smoke.emission;

            // With thresholds 80 and 40: at health 90 smoke is 1 and fire 3; at 60 smoke is 2 and
            // fire keeps its last rate; at 20 fire is 5 and smoke 3.
            if (Health >= ParliamentHitPointsManager.FromHealthyToPartlyThreshold)
            {
                SmokeEmissionModule.rateOverTime = 1;
                FireEmissionModule.rateOverTime = 3;
            }
            else if (Health >= ParliamentHitPointsManager.FromPartlyToDestroyedThreshold)
            {
                SmokeEmissionModule.rateOverTime = 2;
            }
            else
            {
                FireEmissionModule.rateOverTime = 5;
                SmokeEmissionModule.rateOverTime = 3;
            }

            if (HealthyPart != null && InterActivePart != null)
            {
                HealthyPart.SetActive(false);
                InterActivePart.SetActive(true);
            }


            // The material is set on HealthyPart's renderer even when HealthyPart was just hidden.
            if (InteractiveMaterial != null)
            {
                var s = HealthyPart.GetComponent<Renderer>();

                s.sharedMaterial = InteractiveMaterial;
            }

            // Only crossings between the last frame and this one change the compass, and the first
            // branch that matches wins: a fall from 90 to 30 crosses both thresholds but takes
            // this branch, so it shows the Partly sprite, not Destroyed.
            if (LastFrameHealth >= ParliamentHitPointsManager.FromHealthyToPartlyThreshold &&
                Health < ParliamentHitPointsManager.FromHealthyToPartlyThreshold)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.PartlyCompass);
                if (InterActivePartAnimator != null)
                {
                    InterActivePartAnimator.SetTrigger("HealthDecrease");
                }
                PlayHealthDecreaseSound();
            }
            else if (LastFrameHealth < ParliamentHitPointsManager.FromHealthyToPartlyThreshold &&
                Health >= ParliamentHitPointsManager.FromHealthyToPartlyThreshold)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.HealthyCompass);
                if (InterActivePartAnimator != null)
                {
                    InterActivePartAnimator.SetTrigger("HealthIncrease");
                }
                PlayHealthIncreaseSound();
            }
            else if (LastFrameHealth >= ParliamentHitPointsManager.FromPartlyToDestroyedThreshold &&
                Health < ParliamentHitPointsManager.FromPartlyToDestroyedThreshold)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.DestroyedCompass);
                RelatedCompass.Shake();
                if (InterActivePartAnimator != null)
                {
                    InterActivePartAnimator.SetTrigger("HealthDecrease");
                }
                PlayHealthDecreaseSound();
            }
            else if (LastFrameHealth < ParliamentHitPointsManager.FromPartlyToDestroyedThreshold &&
                Health >= ParliamentHitPointsManager.FromPartlyToDestroyedThreshold)
            {
                RelatedCompass.SetSprite(CompassManager.Instance.PartlyCompass);
                if (InterActivePartAnimator != null)
                {
                    InterActivePartAnimator.SetTrigger("HealthIncrease");
                }
                PlayHealthIncreaseSound();
            }
        }
    }

    private void PlayHealthDecreaseSound()
    {
        if (OneTimeAudioSource != null)
        {
            // The decrease clip is held back right after a hit, so it does not replace the
            // explosion sound on the same source.
            if (GameManager.GetTimeStamp() - LastHitSince > 1)
            {
                // The four structural types use the wall clip; Light, Tree and Plant use the
                // non-wall clip.
                if (Type == ParliamentHitPointsManager.HitPointType.Column || Type ==
                    ParliamentHitPointsManager.HitPointType.Roof ||
                    Type == ParliamentHitPointsManager.HitPointType.Stairs ||
                    Type == ParliamentHitPointsManager.HitPointType.Floor)
                {
                    OneTimeAudioSource.clip = ParliamentSceneManager.Instance.WallDestructionMomentAudioClip;
                }
                else
                {
                    OneTimeAudioSource.clip = ParliamentSceneManager.Instance.NonWallDestructionMomentAudioClip;

                }
                OneTimeAudioSource.Play();
            }
        }
    }

    private void PlayHealthIncreaseSound()
    {
        if (OneTimeAudioSource != null)
        {
            OneTimeAudioSource.clip = ParliamentSceneManager.Instance.PointConstructionMomentAudioClip;
            OneTimeAudioSource.Play();
        }
    }

    private void PlayExplosionSound()
    {
        if (OneTimeAudioSource != null)
        {
            OneTimeAudioSource.clip = ParliamentSceneManager.Instance.ExplosionAudioClip;
            OneTimeAudioSource.Play();
        }
    }

    private void PlayClickToHealAudio()
    {
        if (AudioSourcesManager.Instance)
        {
            // Plays through AudioSourcesManager, apart from OneTimeAudioSource, so it does not
            // replace a clip already playing on this point.
            AudioSourcesManager.Instance.PlaySound(ParliamentSceneManager.Instance.ClickToHealAudioClip, 0.7f, 3);

        }
    }

    private void PlayHealSound()
    {
        if (OneTimeAudioSource != null)
        {
            OneTimeAudioSource.clip = ParliamentSceneManager.Instance.PointHealMomentAudioClip;
            OneTimeAudioSource.Play();
        }
    }

    private void PlayDestroySound()
    {
        if (OneTimeAudioSource != null)
        {
            OneTimeAudioSource.clip = ParliamentSceneManager.Instance.PointDestroyMomentAudioClip;
            OneTimeAudioSource.Play();
        }
    }

    private void Start()
    {
        // Registration waits for Start so that the manager's Awake has already set Instance.
        ParliamentHitPointsManager.Instance.RegisterHitPoint(this);
    }

    public void PointIsHit()
    {
        Health.enabled = true;
        Statistics.StrikesCount += 1;
        // Read later by PlayHealthDecreaseSound.
        LastHitSince = GameManager.GetTimeStamp();

        var explode = ParticleSystemManager.Instance.GetParticles("Explosion");
        explode.transform.position = Trigger.transform.position + ParticlesOffset;
        explode.gameObject.SetActive(true);
        explode.Play();

        var shrapnel = ParticleSystemManager.Instance.GetParticles("Shrapnel");
        shrapnel.transform.position = Trigger.transform.position + ParticlesOffset;
        shrapnel.gameObject.SetActive(true);
        shrapnel.Play();

        // A point hit again before it is healed stops its earlier smoke and fire, which then go
        // back to the pool.
        if (Smoke != null)
        {
            Smoke.Stop();
            Fire.Stop();
        }
        // New smoke and fire start at the full-damage rates of 3 and 5 until OnHealthChanged sets
        // them for the current health.
        Smoke = ParticleSystemManager.Instance.GetParticles("Smoke");
        Smoke.transform.position = Trigger.transform.position + ParticlesOffset;
        Smoke.gameObject.SetActive(true);

        var s = Smoke.emission;
        s.rateOverTime = 3;

        Smoke.Play();


        Fire = ParticleSystemManager.Instance.GetParticles("Fire");
        Fire.transform.position = Trigger.transform.position + ParticlesOffset;
        Fire.gameObject.SetActive(true);

        var f = Fire.emission;
        f.rateOverTime = 5;

        Fire.Play();
        PlayExplosionSound();

        if (InteractiveLoopAudioSource != null)
        {
            InteractiveLoopAudioSource.Play();
        }

        // Smoke and Fire are assigned before Health hears of the hit, because OnHealthChanged
        // reads their emission modules.
        if (Health != null)
        {
            Health.PointIsHit();
        }
        // The manager stores this point as the last hit and adds it to its recent list.
        ParliamentHitPointsManager.Instance.TriggerOnSomePointIsHit(this);
    }

    public void OnPointHealed()
    {
        if (FailedCoupStoreManager.AddedPower != null)
        {
            // Points are added only when the store's added power exists.
            FailedCoupStoreManager.AddedPower.Inventory.Increase(Statistics.GainedPointsOnHeal);
        }

        if (GainedPointsText != null)
        {
            Canvas.gameObject.SetActive(true);
            GainedPointsText.text = Statistics.GainedPointsOnHeal.ToString();
            GainedPointsText.gameObject.SetActive(true);

            StartCoroutine(DisableCanvasAfterWhile());

        }

        // Clearing the references stops the next PointIsHit from stopping these systems a second
        // time.
        Smoke.Stop();
        Smoke = null;
        Fire.Stop();
        Fire = null;
        if (InteractiveLoopAudioSource != null)
        {
            InteractiveLoopAudioSource.Stop();
        }
        PlayHealSound();

        RelatedCompass.Detatch();
        RelatedCompass = null;
        if (HealthyPart != null && InterActivePart != null)
        {
            HealthyPart.SetActive(true);
            InterActivePart.SetActive(false);
        }



        if (HealthyMaterial != null)
        {
            var s = HealthyPart.GetComponent<Renderer>();
            s.sharedMaterial = HealthyMaterial;
        }

        ParliamentHitPointsManager.Instance.TriggerOnSomePointHealed(this);
        // Health is switched off again until the next hit.
        Health.enabled = false;
    }

    IEnumerator DisableCanvasAfterWhile()
    {

        // The points text stays up for 10 seconds.
        yield return new WaitForSeconds(10);

        if (Canvas != null)
        {
            Canvas.gameObject.SetActive(false);
        }
    }

    internal void ClickedToHeal()
    {
        // The magic effect plays on every click; healing happens only if CanHeal allows it.
        var magic = ParticleSystemManager.Instance.GetParticles("Magic");
        magic.transform.position = Trigger.transform.position + ParticlesOffset;
        magic.gameObject.SetActive(true);
        magic.Play();

        if (Health != null && Health.CanHeal())
        {
            PlayClickToHealAudio();
            // A click heals 1; the manager's auto-heal heals 3 per pass.
            Health.Heal(1);
        }
    }

    internal void OnPointDestroyed()
    {
        // A destroyed point keeps smoking at rate 1 and its fire keeps running; disabling this
        // component does not stop them.
        var s = Smoke.emission;
        s.rateOverTime = 1;
        enabled = false;

        PlayDestroySound();

        if (InteractiveLoopAudioSource != null)
        {
            InteractiveLoopAudioSource.Stop();
        }

        // Removed so GetRandomPoint no longer picks it, before the destroyed event is raised.
        ParliamentHitPointsManager.Instance.RemoveHitPoint(this);
        RelatedCompass.Detatch();
        RelatedCompass = null;
        ParliamentHitPointsManager.Instance.TriggerOnSomePointDestroyed(this);
    }
}
