/// <summary>
/// Exposes the bridge level's tuning values as typed properties, each read from GameSettings by
/// key. Every access parses the value again, so a changed setting takes effect on the next read.
/// float.Parse and int.Parse throw when a value is missing or not a number, and they follow the
/// current culture's number format.
/// </summary>
public static class BridgesSettings
{
    public static float DecreaseRevolutionsPowerPercent
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_REV_DECREASE_PERCENT"));
        }
    }
    public static float DecreaseVehiclesToolsPowerPercent
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_TOOLS_DECREASE_PERCENT"));
        }
    }
    public static float DelayBeforeCallingNewEnemyCar
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_ENEMY_CALL_DELAY"));
        }
    }

    public static float MinimumVehicleSpeedToRepassGas
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_MIN_VEHICLE_SPEED_REPASS_GAS"));
        }
    }

    public static float SecondsToReachMaxSpeed
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_SECONDS_TO_REACH_MAX_SPEED"));
        }
    }
    public static float AddedPowerCrowdsIdleTime
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_SECONDS_TO_BLOCK_LANE_BY_CROWDS"));
        }
    }

    //Damage while colliding with fires
    public static float HealthDecreaseInEnemiesWhileTouchingFireTools
    {
        get
        {
            return float.Parse(GameSettings.Get("BRIDGES_DECREASE_ENEMY_HEALTH_COLLIDE_FIRE"));
        }
    }

    /// <summary>
    /// Parsed as an int, so a value such as "1.5" throws.
    /// </summary>
    public static int RevAttackIncreaseInAddedPower
    {
        get
        {
            return int.Parse(GameSettings.Get("BRIDGES_ATTACK_INCREASE_IN_ADDED_POWER"));
        }
    }
}
