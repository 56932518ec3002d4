/*
 * Reads the parliament tuning values from GameSettings by key and parses each one as a float on
 * every access. Nothing is cached, so a changed setting takes effect at the next read.
 */
using UnityEngine;

public static class ParliamentSettings
{
    public static float ParliamentDuration
    {
        get
        {
            return float.Parse(GameSettings.Get("PARLIAMENT_DURATION"));//Minutes
        }
    }
    public static float StrikesIntervalSeconds
    {
        get
        {
            return float.Parse(GameSettings.Get("PARLIAMENT_STRIKES_INTERVAL"));
        }
    }
    public static float AutoHealMinDuration
    {
        get
        {
            return float.Parse(GameSettings.Get("PARLIAMENT_AUTO_HEAL_DURATION"));
        }
    }
    /// <summary>
    /// Amount added by one Heal call before the caller's factor is applied.
    /// </summary>
    public static float HitPointHealPointsIncrease
    {
        get
        {
            return float.Parse(GameSettings.Get("PARLIAMENT_HIT_POINT_HEAL_POINTS"));
        }
    }
}
