/*
 * Keeps a fixed set of named settings, each persisted as a string under "setting." plus its name,
 * with a built-in default. It also stores the time and version of the last server update.
 * Initialize builds the registry with defaults. UpdateValues overwrites stored values for known
 * names and records the update time and version. Get runs Initialize on first use and returns a
 * setting's stored string, or null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityModules.DB;

public class GameSettingEntity
{
    public GameSettingEntity(string _Name, string DefaultValue)
    {
        Name = _Name;
        StorageItem = new StringStorageItem ("setting." + Name, DefaultValue)
        { PushToStack = false };
    }

    public string Name { get; private set; }
    private StringStorageItem StorageItem;

	public void Set (string Val)
	{
	    // Each write is saved immediately.
	    StorageItem.Set(Val).Save();	
	}

    public string Get()
    {
        return StorageItem.Get();
    }
}

public static class GameSettings
{

    private static IntStorageItem LastUpdateVersionStorage;
    private static IntStorageItem LastUpdateTimeStorage;

    public static Dictionary<string, GameSettingEntity> Entities;
    /// <summary>
    /// Call once at start
    /// </summary>
    public static void Initialize()
    {
        LastUpdateTimeStorage = new IntStorageItem("settings_last_update_time");
        // The stored version defaults to GameVersion until an update is recorded.
        LastUpdateVersionStorage = new IntStorageItem("settings_last_update_version", GameVersion);
        Entities = new Dictionary<string, GameSettingEntity>();
        // Push uses Dictionary.Add, so a repeated name throws; calling Initialize again builds a
        // new dictionary.
        Push(new GameSettingEntity("PARLIAMENT_DURATION", "6"));
		Push(new GameSettingEntity("PARLIAMENT_STRIKES_INTERVAL", "12"));
		Push(new GameSettingEntity("BRIDGES_ENEMY_CALL_DELAY", "2"));
		Push(new GameSettingEntity("BRIDGES_MIN_VEHICLE_SPEED_REPASS_GAS", "0.8"));
		Push(new GameSettingEntity("BRIDGES_SECONDS_TO_REACH_MAX_SPEED", "3"));
		Push(new GameSettingEntity("CAMERA_MOVE_SENSITIVITY", "100"));
		Push(new GameSettingEntity("INTERSTITIAL_ADS_INTERVAL", "2"));
		Push(new GameSettingEntity("PARLIAMENT_AUTO_HEAL_DURATION", "6"));
		Push(new GameSettingEntity("WIN_THRESHOLD", "35"));
		Push(new GameSettingEntity("GAME_VERSION_LABEL", "V1.0"));
		Push(new GameSettingEntity("BRIDGES_REV_DECREASE_PERCENT", "0"));
		Push(new GameSettingEntity("BRIDGES_TOOLS_DECREASE_PERCENT", "0"));
        Push(new GameSettingEntity("PARLIAMENT_HIT_POINT_HEAL_POINTS", "10"));
        Push(new GameSettingEntity("BRIDGES_SECONDS_TO_BLOCK_LANE_BY_CROWDS", "45"));
        Push(new GameSettingEntity("BRIDGES_DECREASE_ENEMY_HEALTH_COLLIDE_FIRE", "5"));
        Push(new GameSettingEntity("BRIDGES_ATTACK_INCREASE_IN_ADDED_POWER", "15"));
    }

    public static int LastUpdateTime
    {
        get
        {
            return LastUpdateTimeStorage.Get();
        }
    }

    public static int LastUpdateVersion
    {
        get
        {
            return LastUpdateVersionStorage.Get();
        }
    }

    static void Push(GameSettingEntity Entity)
    {
        Entities.Add(Entity.Name, Entity);
    }

    public static int GameVersion
    {
        get
        {
            return 17042201;
        }
    }

    public static string OS
    {
        get
        {
            return UnityModules.Utility.GetOSName();
        }
    }

    public static void UpdateValues(Dictionary<string, string> Values, int UpdateTime, int UpdateVersion)
    {
        // Version and time are saved before the values, even when no value in the update applies.
        LastUpdateVersionStorage.Set(UpdateVersion);
        LastUpdateVersionStorage.Save();

        LastUpdateTimeStorage.Set(UpdateTime);
        LastUpdateTimeStorage.Save();

        foreach (KeyValuePair<string, string> setting in Values)
        {
            // Unknown names and empty values are skipped, so the server can neither add settings
            // nor clear one to empty.
            if (Entities.ContainsKey(setting.Key) && !string.IsNullOrEmpty(setting.Value))
            {
                Debug.Log("Updated Setting from Server, " + setting.Key + "= " + setting.Value);
                Entities[setting.Key].Set(setting.Value);
            }
        }

    }

    public static string Get(string Name)
    {
        /// Initialize it if not
        if (Entities == null)
        {
            // Lazy setup lets settings be read before anything else has called Initialize.
            Initialize();
        }
        if (Entities.ContainsKey(Name))
        {
            return Entities[Name].Get();
        }

        // Unknown names give null rather than throwing.
        return null;
    }
}
