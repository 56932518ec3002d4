/*
 * Lights a vehicle tool while added power is active and lets a burning tool damage any vehicle it
 * touches. The tool's drop event is hooked for the object's whole life, but the global added-power
 * events are hooked only while the component is enabled. The tool fires when added power turns on
 * or when it is dropped during added power, and its fire goes out when added power turns off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireableVehicleTool : MonoBehaviour {
    /// <summary>
    /// Fetched in Awake from the same GameObject, so a VehicleTool must be present by then.
    /// </summary>
    private VehicleTool Tool;
    private void Awake()
    {
        Tool = GetComponent<VehicleTool>();
        Tool.OnDroped += OnDroped;
    }
    private void OnAddedPowerDisabled()
    {
        Tool.TurnOffFire();
    }
    private void OnAddedPowerEnabled()
    {
        if (!Tool.IsOnFire)
        {
            Tool.Fire();
        }
    }
    void OnDroped()
    {
        if(GamePlayAddedPower.IsUsingAddedPower)
            Tool.Fire();    
    }
    private void OnEnable()
    {
        GamePlayAddedPower.OnAddedPowerEnabled += OnAddedPowerEnabled;
        GamePlayAddedPower.OnAddedPowerDisabled += OnAddedPowerDisabled;
    }
    //________________________________________ OnDisable
    private void OnDisable()
    {
        GamePlayAddedPower.OnAddedPowerEnabled -= OnAddedPowerEnabled;
        GamePlayAddedPower.OnAddedPowerDisabled -= OnAddedPowerDisabled;
    }
    private void OnDestroy()
    {
        Tool.OnDroped -= OnDroped;
    }
    private void OnCollisionEnter(Collision col)
    {
        if (Tool.IsOnFire)
        {
            Vehicle HitVehicle = col.gameObject.GetComponent<Vehicle>();
            // Each new contact starts its own coroutine, so repeated hits stack their damage.
            if (HitVehicle != null)
                StartCoroutine(DecreaseEnemyHealthEachSecond(HitVehicle));
        }
    }
    IEnumerator DecreaseEnemyHealthEachSecond(Vehicle CollidingVehicle)
    {
        // Five hits one second apart, with the first landing at once.
        for (int x = 0; x < 5; x++)
        {
            CollidingVehicle.Health.ItemIsHit(BridgesSettings.HealthDecreaseInEnemiesWhileTouchingFireTools);
            yield return new WaitForSeconds(1);
        }
    }
}
