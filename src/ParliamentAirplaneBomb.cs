using UnityEngine;

/// <summary>
/// The bomb the plane carries: hangs under the plane until fired, then falls to the target and
/// stays there until its trigger reports the impact.
/// </summary>
public class ParliamentAirplaneBomb : MonoBehaviour
{
    public float Speed = 60f;

    Transform StartParent;
    Vector3 StartLocalPosition;
    Quaternion StartLocalRotation;
    bool HasStartPlace;

    bool IsFalling;
    Vector3 Destination;

    /// <summary>
    /// Puts the bomb back under the plane where the scene placed it, and shows it.
    /// </summary>
    public void Init()
    {
        // The place is taken on the first call, before the bomb has ever left the plane.
        if (!HasStartPlace)
        {
            StartParent = transform.parent;
            StartLocalPosition = transform.localPosition;
            StartLocalRotation = transform.localRotation;
            HasStartPlace = true;
        }
        IsFalling = false;
        transform.SetParent(StartParent);
        transform.localPosition = StartLocalPosition;
        transform.localRotation = StartLocalRotation;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the plane and falls toward the destination; the plane flies on without it.
    /// </summary>
    public void Fire(Vector3 destination)
    {
        Destination = destination;
        transform.SetParent(null);
        IsFalling = true;
    }

    public void OnHit()
    {
        IsFalling = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // The fall stops during a pause, as the plane does.
        if (IsFalling && GameSceneManager.GameIsPlaying)
        {
            transform.position = Vector3.MoveTowards(transform.position, Destination, Speed * Time.deltaTime);
        }
    }
}
