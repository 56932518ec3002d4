using UnityEngine;

/// <summary>
/// Shakes the camera it sits on. The jitter is an offset added in LateUpdate and taken off again
/// the next LateUpdate, so it never adds up into the camera scripts' own movement.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;

    float ShakeAmount;
    float ShakeDuration;
    float ShakeTimeLeft;
    Vector3 LastOffset = Vector3.zero;

    private void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// A shake while another is running restarts the time, with the larger of the new amount and
    /// what is left of the running one.
    /// </summary>
    public void ShakeCamera(float amount, float duration)
    {
        float Left = ShakeTimeLeft > 0 ? ShakeAmount * ShakeTimeLeft / ShakeDuration : 0;
        ShakeAmount = amount > Left ? amount : Left;
        ShakeDuration = duration;
        ShakeTimeLeft = duration;
    }

    void LateUpdate()
    {
        Vector3 Offset = Vector3.zero;
        if (ShakeTimeLeft > 0)
        {
            // The jitter fades linearly from the full amount to nothing over the duration.
            float Amount = ShakeAmount * ShakeTimeLeft / ShakeDuration;
            Offset = new Vector3(Random.Range(-Amount, Amount), Random.Range(-Amount, Amount), Random.Range(-Amount, Amount));
            ShakeTimeLeft -= Time.deltaTime;
        }
        transform.position = transform.position - LastOffset + Offset;
        LastOffset = Offset;
    }
}
