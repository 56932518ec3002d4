/*
 * Tool item definition: calling it notifies its own OnVehicleToolCall subscribers and
 * VehiclesToolsManager, and removes its button once UsedCount reaches Count. Its Conditions name
 * other tools and required use counts; SubscribeConditionsEvents hooks this definition to those
 * tools' calls, and each call rechecks every condition, unhooking satisfied ones and showing the
 * button once all are met.
 */
using System.Collections.Generic;

public class VehicleToolDefinition : GameItemDefinition
{
    #region Field Members

    public VehiclesToolsDefinitions.VehicleToolCall OnVehicleToolCall; // broadcast, like when tool exists

    public List<VehicleDefinitionCondition> Conditions;
    public float FreezingSeconds = 4.0f;
    #endregion Field Members


    #region Methods

    public VehicleToolDefinition()
    {
        UsedCount = 0;
    }

    #region Normal Class Method

    /// <summary>
    /// Returns if we can show the tools or not
    /// </summary>
    /// <returns></returns>
    public override bool CanCall()
    {

        return base.CanCall();
    }

    public override void CalledItemDefinition()
    {
        base.CalledItemDefinition();

		if (OnVehicleToolCall != null)
		{
			OnVehicleToolCall(this);
		}

        VehiclesToolsManager.Instance.TriggerOnVehicleToolCall(this);


        // With Count 15 the button is removed once UsedCount is 15 or more.
        if (UsedCount >= Count)
        {
            VehiclesToolsManager.Instance.RemoveVehiclesToolsButton(this);
        }
    }
    public override void SubscribeConditionsEvents()
    {
        if ((Conditions != null) && (Conditions.Count > 0))
        {
            foreach (VehicleDefinitionCondition Condition in Conditions)
            {
                string ConditionVehicleName = Condition.Vehicle;
                // Each condition subscribes to the named tool's call event;
                // GetVehicleToolDefintion only finds tools already in ToolsDefinitions.
                VehicleToolDefinition Definition = VehiclesToolsDefinitions.GetVehicleToolDefintion(ConditionVehicleName);
                Definition.OnVehicleToolCall += ConditionVehicleToolCalled;
            }
        }
    }
    public override void ConditionVehicleToolCalled(VehicleToolDefinition Definition)
    {
        bool show = true;

        foreach (VehicleDefinitionCondition Condition in Conditions)
        {
            VehicleToolDefinition ConditionVehicle = VehiclesToolsDefinitions.GetVehicleToolDefintion(Condition.Vehicle);
            // Example: with a condition ("Tree", 2) and Tree used once, showing is blocked; once
            // Tree is used twice its handler is removed, so later Tree calls stop triggering this
            // check.
            if (ConditionVehicle.UsedCount >= Condition.Count)
            {
                ConditionVehicle.OnVehicleToolCall -= ConditionVehicleToolCalled;
            }
            else
            {
                show = false;
            }
        }
        if (show)
        {
            if (!UIButton.gameObject.activeSelf)
            {
                VehiclesToolsManager.Instance.ShowButton(UIButton as VehicleToolButtonUI);
            }
        }
    }
    #endregion
    #endregion Methods
}
