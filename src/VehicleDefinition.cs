/*
 * Holds per-type data for callable vehicles and a health component that points back to its
 * Vehicle. VehicleDefinition refuses calls while the vehicle manager forbids them and notifies
 * OnVehicleCall subscribers on each call. It also removes a non-enemy's call button once UsedCount
 * reaches Count. Conditions keep a definition locked until each listed rev vehicle has been called
 * often enough. SubscribeConditionsEvents hooks the listed definitions, and ConditionVehicleCalled
 * shows the button once every condition holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VehicleHealth : ItemHealth
{
    public Vehicle Vehicle;
}

public class VehicleDefinition : GameItemDefinition
{
    public bool IsEnemy;
    public List<string> Models;
    public float Drag, Speed = 10;
    public int AddedPowerEachWhile = 10;
    public VehiclesManager.VehicleStyle Style;
    public VehiclesDefinitions.VehicleCall OnVehicleCall;
    public List<VehicleDefinitionCondition> Conditions;

    public override bool CanCall()
    {
        if (!VehiclesManager.Instance.CanCallCar)
        {
            return false;
        }
        return base.CanCall();
    }

    public override void CalledItemDefinition()
    {
        base.CalledItemDefinition();

        if (OnVehicleCall != null)
        {
            OnVehicleCall(this);
        }
        // Enemy definitions never remove a button here.
        if (UsedCount >= Count && (!IsEnemy))
        {
            VehiclesManager.Instance.RemoveRevVehiclesButton(this);
        }
    }
    

    public override void SubscribeConditionsEvents()
    {
        if (Conditions != null)
        {
            if (Conditions.Count > 0)
            {
                foreach (var item in Conditions)
                {
                    var VhName = item.Vehicle;
                    // Condition names are looked up only among Rev vehicles.
                    VehicleDefinition Def = VehiclesDefinitions.GetVehicleDefintion(VhName, VehiclesManager.VehicleType.Rev);
                    Def.OnVehicleCall += ConditionVehicleCalled;
                }

            }
        }
    }

    /// <summary>
    /// Re-checks every condition each time one of the listed vehicles is called. Take conditions
    /// (A, 2) and (B, 1): after A's second call it unsubscribes from A but stays locked because B
    /// is unmet, and B's first call then unlocks it. The button is shown only if it is currently
    /// inactive.
    /// </summary>
    public void ConditionVehicleCalled(VehicleDefinition Definition)
    {
        bool Unlock = true;
        foreach (var Item in Conditions)
        {
            var VehDef = VehiclesDefinitions.GetVehicleDefintion(Item.Vehicle, VehiclesManager.VehicleType.Rev);
            if (VehDef.UsedCount >= Item.Count)
            {
                VehDef.OnVehicleCall -= ConditionVehicleCalled;
            }
            else
            {
                Unlock = false;
            }
        }
        if (Unlock)
        {
            if (!UIButton.gameObject.activeSelf)
            {
                VehiclesManager.Instance.ShowRevVehiclesButton(UIButton as VehicleButtonUI);
            }
        }
    }
}

public class VehicleDefinitionCondition
{
    public string Vehicle;
    public int Count;
    public VehicleDefinitionCondition(string _Vehicle, int _Count)
    {
        Count = _Count;
        Vehicle = _Vehicle;
    }
}
