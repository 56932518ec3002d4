/*
 * Forwards every trigger entry to its parent ParliamentHitPoint as a hit, and forwards clicks as
 * heals once gameplay has started and health is interactive.
 */
using UnityEngine;

public class ParliamentHitPointTrigger : MonoBehaviour
{
    public ParliamentHitPoint Parent;

    private void Awake()
    {
        Parent.SetTrigger(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        Parent.PointIsHit();
    }

    private void OnMouseDown()
    {
        if (GameSceneManager.IsGamePlayStarted && Parent.Health.IsInteractive)
        {
            Parent.ClickedToHeal();
        }
    }

}
