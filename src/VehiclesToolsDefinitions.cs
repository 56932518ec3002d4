using System.Collections.Generic;

/// <summary>
/// This class define some pre defined vehicles tools
/// It has a same replica as of <see cref="VehiclesDefinitions"/>
/// </summary>
public class VehiclesToolsDefinitions
{
    /// <summary>
    /// Null until DefineVehiclesTools runs.
    /// </summary>
    public static List<VehicleToolDefinition> ToolsDefinitions;

    public static VehiclesToolsDefinitions Instance;

    #region Main Vehicles Tools Definitions
    /// <summary>
    /// Should be called beginning of game, and the game play start
    /// </summary>
    static public void DefineVehiclesTools()
    {
        ToolsDefinitions = new List<VehicleToolDefinition>();
        // Base tool with no conditions, so it is available from the start.
        ToolsDefinitions.Add(new VehicleToolDefinition { Name = "Wheel", WaitTime = 1.0f, Count = 10000, Health = 1, Mass = 2, FreezingSeconds = 0.75f });

        ToolsDefinitions.Add(new VehicleToolDefinition { Name = "Tree", WaitTime = 15.0f, Count = 15, Health = 120, Mass = 30, FreezingSeconds = 2, Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Wheel", 2) } });
        ToolsDefinitions.Add(new VehicleToolDefinition { Name = "Barrel", WaitTime = 20.0f, Count = 10, Health = 145, Mass = 40, FreezingSeconds = 3, Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Tree", 2) } });
        // Needs both "Tree" and "Barrel" used at least 2 times each.
        ToolsDefinitions.Add(new VehicleToolDefinition { Name = "Vegetable", WaitTime = 25.0f, Count = 7, Health = 170, Mass = 50, FreezingSeconds = 4, Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Tree", 2), new VehicleDefinitionCondition("Barrel", 2) } });

        // Tools Revs Definitions : Decreases the all the Revs rev by developer settings
        foreach (VehicleToolDefinition ToolDefinition in ToolsDefinitions)
        {
            // Same truncating percentage cut as for vehicles. Example: Health 145 at 20 percent
            // gives 145 - 29 = 116. A Health of 1 stays 1 below 100 percent.
            ToolDefinition.Health -= (int)(ToolDefinition.Health * BridgesSettings.DecreaseVehiclesToolsPowerPercent / 100f);
            // Done in a second pass so every condition target already exists when it is looked up
            // by name.
            ToolDefinition.SubscribeConditionsEvents();
        }
    }

    /// <summary>
    /// Exact name match. Returns null when not found, which callers that dereference the result do
    /// not guard against.
    /// </summary>
    static public VehicleToolDefinition GetVehicleToolDefintion(string ToSearchName)
    {
        foreach (VehicleToolDefinition def in ToolsDefinitions)
        {
            if (def.Name == ToSearchName)
                return def;
        }

        return null;
    }
    #endregion


    #region Tilties
    // When somone trigger new call
    public delegate void VehicleToolCall(VehicleToolDefinition Definition);
    #endregion Tilties
}
