/*
 * Tracks an item's health points and reports changes as percentages of the maximum. Hits and
 * Destroy clamp health to between 0 and the maximum. They then pass last frame's and the current
 * percentage to the change handler, and call the destroy handler when health is zero. LateUpdate
 * copies current health into the last-frame value, so several hits in one frame are all reported
 * from the same starting value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHealth : MonoBehaviour {

    public float MaxHealthPoints = 100;
    public float CurrentHealth = 100;
    private float LastFrameHealth = 100;

    public VehiclesManager.HealthChange OnHealthChanged;
    public VehiclesManager.VehicleDestroy OnItemDestroyed;
    public VehiclesManager.VehicleFirstDamage OnVehicleFirstDamage;

    public void SetMaxHealthPoints(float points)
    {
        MaxHealthPoints = points;
        CurrentHealth = points;
        LastFrameHealth = points;
    }
    private void Awake()
    {

    }

    public void ItemIsHit(float ForceAmount)
    {
        CurrentHealth -= ForceAmount;
        TriggerOnHealthChange();
    }

    public void Destroy()
    {
        CurrentHealth = 0;
        TriggerOnHealthChange();
    }

    void TriggerOnHealthChange()
    {
        if (CurrentHealth <= 0) {
            CurrentHealth = 0;
        }

        if (CurrentHealth >= MaxHealthPoints) {
            CurrentHealth = MaxHealthPoints;
        }
        if (OnHealthChanged != null)
        {
            OnHealthChanged(ToPercent(LastFrameHealth), ToPercent(CurrentHealth));
        }
        if (CurrentHealth == 0 && OnItemDestroyed != null)
        {
            OnItemDestroyed();
        }
    }

    public int ToPercent(float Points)
    {
        // Truncates toward zero, e.g. 67 of 200 points gives 33.
        return (int)((100 * Points)/ MaxHealthPoints);
    }
    private void LateUpdate()
    {
        LastFrameHealth = CurrentHealth;
    }

    public float GetCurrentHealth()
    {
        return CurrentHealth;
    }

    public void Reset()
    {
        CurrentHealth = MaxHealthPoints;
        LastFrameHealth = MaxHealthPoints;
    }
}
