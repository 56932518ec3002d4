using UnityEngine;
using UiParticles;

/// <summary>
/// Health of a vehicle tool, coupled to its VehicleTool
/// </summary>
public class VehicleToolHealth : ItemHealth
{
    /// <summary>
    /// The tool this health belongs to.
    /// </summary>
    public VehicleTool VehicleTool;
}
