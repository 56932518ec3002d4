/*
 * Holds an item's stats and use count, with a cooldown between calls that subclasses can override.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItemDefinition
{
    public string Name;
    public int Health = 100;
    public int Attack = 25;
    public int Count;
    public int UsedCount;
    public int Mass;
    public float WaitTime = 20;
    public float LastCallTime;
    public GameButtonUI UIButton;

    public GameItemDefinition()
    {
        UsedCount = 0;
    }

    /// <summary>
    /// A LastCallTime of 0 means never called, so the first call is always allowed. Afterwards,
    /// with WaitTime 20 and a call at 30s, calls are refused until 50s of unscaled time.
    /// </summary>
    public virtual bool CanCall()
    {
        if (LastCallTime > 0 && Time.realtimeSinceStartup - LastCallTime < WaitTime)
            return false;

        return true;
    }

    public virtual void CalledItemDefinition()
    {
        UsedCount++;
        LastCallTime = Time.realtimeSinceStartup;
    }

    public virtual void SubscribeConditionsEvents()
    {
    }

    public virtual void ConditionVehicleToolCalled(VehicleToolDefinition Definition)
    {
    }
}
