/*
 * Tracks one hit point's health through a damage-and-repair episode. A strike lowers health, and
 * the first strike of an episode also starts a decay coroutine that takes DamagePerSecond once a
 * second. Heal raises health, limited to one repair per BetweenRepairsDelay of real time. Every
 * change goes through TriggerOnHealthChange, which clamps health to 0..MaxHealthPoints and, while
 * the point is interactive, reports the old and new percentages. The episode ends at full health
 * (healed, decay stopped) or at zero (destroyed). LateUpdate copies the current health into
 * LastFrameHealth, so the reported old value is the health at the end of the previous frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParliamentHitPointHealth : MonoBehaviour
{
    private float CurrentHealth = 100;
    private float LastFrameHealth = 100;

    public ParliamentHitPointsManager.HealthChange OnHealthChanged;
    public ParliamentHitPointsManager.PointHeal OnPointHealed;
    public ParliamentHitPointsManager.PointDestroy OnPointDestroyed;
    public ParliamentHitPointsManager.PointFirstDamage OnPointFirstDamaged;

    private float DamagePerSecond = 2; //By second
    /// <summary>
    /// Subtracted once per PointIsHit call; the statistics component overwrites it.
    /// </summary>
    private float StikeHealthDecrease = 50; //By hit
    /// <summary>
    /// Replaced in Awake by the configured heal amount, so this value is never used for a heal.
    /// </summary>
    private float HealthIncrement = 10;
    public float MaxHealthPoints { get; private set; }
    public bool IsInteractive = false;
    /// <summary>
    /// Minimum real-time gap in seconds between two successful Heal calls; CanHeal compares it with
    /// LastRepairTime.
    /// </summary>
    private float BetweenRepairsDelay = 0.1f;
    public float LastRepairTime = 0;
    public ParliamentHitPoint ParentHitPoint;
    /// <summary>
    /// Sets current and last-frame health to the new maximum as well, so a point starts full. It
    /// belongs before the first hit, because ToPercent divides by the maximum.
    /// </summary>
    public void SetMaxHealthPoints(float points)
    {
        MaxHealthPoints = points;
        CurrentHealth = points;
        LastFrameHealth = points;
    }
    public void SetDamagePerSecond(float val)
    {
        DamagePerSecond = val;
    }
    public void SetStikeHealthDecrease(float val)
    {
        StikeHealthDecrease = val;
    }

    void Awake()
    {
        HealthIncrement = ParliamentSettings.HitPointHealPointsIncrease;
    }
    public void PointIsHit()
    {
        // Only the first hit of an episode starts decay and raises OnPointFirstDamaged; later hits
        // only subtract. Setting IsInteractive after StartCoroutine is fine because the coroutine
        // checks it only after waiting one second.
        if (!IsInteractive)
        {
            StartCoroutine(DecreaseHealthEachWhile());
            if (OnPointFirstDamaged != null)
            {
                OnPointFirstDamaged();
            }
        }
        CurrentHealth -= StikeHealthDecrease;
        IsInteractive = true;
        TriggerOnHealthChange();
    }
    /// <summary>
    /// Decay is skipped while the game is not playing but the loop keeps running; it ends once
    /// health is zero or the point is no longer interactive, and a heal to full stops it at once.
    /// </summary>
    IEnumerator DecreaseHealthEachWhile()
    {
        // Waiting first means the first decay tick lands one second after the first hit.
        yield return new WaitForSeconds(1);
        if (GameSceneManager.GameIsPlaying)
        {
            CurrentHealth -= DamagePerSecond;
            TriggerOnHealthChange();
        }
        if (CurrentHealth > 0 && IsInteractive)
        {
            // Each tick starts a fresh coroutine rather than looping, so StopAllCoroutines in
            // TriggerOnHealthChange ends the chain.
            StartCoroutine(DecreaseHealthEachWhile());
        }
    }
    public bool CanHeal()
    {
        // Healing is still allowed while the game is not playing, as long as the tutorial is
        // showing.
        if (!GameSceneManager.GameIsPlaying && !ParliamentSceneManager.Instance.IsShowingTutorial)
        {
            return false;
        }
        if (!IsInteractive)
        {
            return false;
        }
        // Uses realtimeSinceStartup, so the repair rate limit ignores Time.timeScale and pauses.
        if (Time.realtimeSinceStartup - LastRepairTime < BetweenRepairsDelay)
        {
            return false;
        }
        return true;
    }
    public void Heal(float Factor = 1)
    {
        if (!CanHeal())
        {
            return;
        }
        // A factor of 0 counts as 1, so Heal(0) still adds the full HealthIncrement.
        if (Factor == 0)
        {
            Factor = 1;
        }
        LastRepairTime = Time.realtimeSinceStartup;
        CurrentHealth += (HealthIncrement * Factor);
        TriggerOnHealthChange();
    }
    void TriggerOnHealthChange()
    {
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
        }
        if (CurrentHealth >= MaxHealthPoints)
        {
            CurrentHealth = MaxHealthPoints;
        }
        if (IsInteractive)
        {
            if (OnHealthChanged != null)
            {
                OnHealthChanged(ToPercent(LastFrameHealth), ToPercent(CurrentHealth));
            }
            // OnHealthChanged is raised before OnPointHealed or OnPointDestroyed. On destruction
            // no coroutine is stopped, but the decay loop ends by itself because health is 0 and
            // IsInteractive is false.
            if (CurrentHealth == MaxHealthPoints)
            {
                IsInteractive = false;
                StopAllCoroutines();
                if (OnPointHealed != null)
                {
                    OnPointHealed();
                }
            }
            else if (CurrentHealth == 0)
            {
                IsInteractive = false;
                if (OnPointDestroyed != null)
                {
                    OnPointDestroyed();
                }
            }
        }
    }

    int ToPercent(float Points)
    {
        // Truncates toward zero; for example, 199 of a 390 maximum gives 19900/390 = 51.02,
        // reported as 51.
        return (int)((100f * Points) / MaxHealthPoints);
    }

    private void LateUpdate()
    {
        LastFrameHealth = CurrentHealth;
    }

    public float GetCurrentHealth()
    {
        return CurrentHealth;
    }
}
