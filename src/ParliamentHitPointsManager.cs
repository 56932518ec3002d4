/*
 * Keeps the list of live hit points, the shared health thresholds and the hit, heal and destroy
 * events. Points register in Start and are removed when destroyed. TriggerOnSomePointIsHit keeps a
 * bounded list of recent hits that GetRandomPoint leaves out, which spreads hits across the
 * building. AutoHealLastPoints heals the recent points every 0.35 seconds until none can heal and
 * the minimum duration has passed, and then it reports that the added power is over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParliamentHitPointsManager : MonoBehaviour
{
    public delegate void HealthChange(float LastFrameHealth, float Health);
    public delegate void PointHeal();
    public delegate void PointFirstDamage();
    public delegate void PointDestroy();

    public delegate void SomePointIsHit();

    public PointHeal OnSomePointHealed;
    public PointDestroy OnSomePointDestroyed;
    public SomePointIsHit OnSomePointIsHit;

    public enum HitPointType
    {
        Roof = 0,
        Stairs = 1,
        Floor = 2,
        Column = 3,
        Light = 4,
        Tree = 5,
        Plant = 6
    }

    public static ParliamentHitPointsManager Instance;
    float AutoHealStartTime;
    List<ParliamentHitPoint> HitPoints = new List<ParliamentHitPoint>();
    /// <summary>
    /// Recent hits, oldest first; points here are not chosen at random.
    /// </summary>
    public List<ParliamentHitPoint> LastHitPoints = new List<ParliamentHitPoint>();

    public ParliamentHitPoint LastHitPoint { get; private set; }

    public static float FromHealthyToPartlyThreshold = 80;
    public static float FromPartlyToDestroyedThreshold = 40;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void RegisterHitPoint(ParliamentHitPoint HitPoint)
    {
        HitPoints.Add(HitPoint);
    }

    public void RemoveHitPoint(ParliamentHitPoint HitPoint)
    {
        HitPoints.Remove(HitPoint);
    }

    public ParliamentHitPoint GetRandomPoint()
    {
        // Except also removes duplicates; null comes back when every point is recent.
        var candidates = HitPoints.Except(LastHitPoints).ToList();
        if(candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    public void TriggerOnSomePointIsHit(ParliamentHitPoint HitPoint)
    {
        LastHitPoint = HitPoint;
        LastHitPoints.Add(HitPoint);

        // The list is kept at five fewer than the registered points: with 12 points, an eighth
        // entry makes it larger than 7, so the oldest goes. Only one entry is removed per call.
        if(LastHitPoints.Count > HitPoints.Count - 5)
        {
            LastHitPoints.RemoveAt(0);
        }

        if(OnSomePointIsHit != null)
        {
            OnSomePointIsHit();
        }
    }

    public void TriggerOnSomePointHealed(ParliamentHitPoint HitPoint)
    {
        if (OnSomePointHealed != null)
        {
            OnSomePointHealed();
        }
    }

    public void TriggerOnSomePointDestroyed(ParliamentHitPoint HitPoint)
    {
        if (OnSomePointDestroyed != null)
        {
            OnSomePointDestroyed();
        }
    }

    public void AutoHealLastPoints()
    {
        // This time is checked against AutoHealMinDuration.
        AutoHealStartTime = Time.realtimeSinceStartup;
        StartCoroutine(AutoHealLastPointsCoroutine());
    }

    IEnumerator AutoHealLastPointsCoroutine()
    {
        int healedCount=0;
        foreach(var item in LastHitPoints)
        {
            if(item.Health.CanHeal())
            {
                healedCount++;
                item.Health.Heal(3);
            }
        }
        // The loop runs again while any point healed or the minimum duration has not passed; each
        // pass plays a whoosh, waits 0.35 seconds and starts a new coroutine.
        if(healedCount > 0 || Time.realtimeSinceStartup - AutoHealStartTime < ParliamentSettings.AutoHealMinDuration)
        {
            if(PermanentObjects.Instance)
            {
                PermanentObjects.Instance.AudioClips.PlayWooshClip(0.9f);

            }
            yield return new WaitForSeconds(0.35f);
            StartCoroutine(AutoHealLastPointsCoroutine());
        }
        else
        {
            // Reached only when nothing healed and the minimum time has passed.
            GamePlayAddedPower.TriggerOnAddedPowerDisabled();
            Debug.Log("Done ");
        }
    }
}
