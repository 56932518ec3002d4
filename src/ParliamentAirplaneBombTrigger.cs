/*
 * Passes any trigger entry to the plane's bomb as a hit.
 */
using UnityEngine;

public class ParliamentAirplaneBombTrigger : MonoBehaviour
{
    public ParliamentAirPlane Airplane;

    private void OnTriggerEnter(Collider other)
    {
        Airplane.Bomb.OnHit();
    }
}
