using UnityEngine;

/// <summary>
/// Shared UI and gameplay sounds played through the common audio manager with fixed or default
/// volumes.
/// </summary>
public class PermanentAudioClips : MonoBehaviour
{
    public AudioClip ClickClip;
    public AudioClip PointChangeClip;
    public AudioClip WooshClip;
    public AudioClip DialogsClip;
    public AudioClip NotificationClip;
    public AudioClip BreakingNewsClip;
    public AudioClip ClockTickClip;
    public AudioClip DialogsCloseClip;


    public void PlayPointChangeClip()
    {
        AudioSourcesManager.Instance.PlaySound(PointChangeClip, volume: 1);
    }
    public void PlayClickClip()
    {
        AudioSourcesManager.Instance.PlaySound(ClickClip, volume: 0.8f);
    }
    public void PlayWooshClip(float Volume = 0.9f)
    {
        AudioSourcesManager.Instance.PlaySound(WooshClip, volume: Volume);
    }
    public void PlayDialogsClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(DialogsClip, volume: Volume);
    }
    public void PlayNotificationClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(NotificationClip, volume: Volume);
    }
    public void PlayDialogsCloseClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(DialogsCloseClip, volume: Volume);
    }

    public void PlayBreakingNewsClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(BreakingNewsClip, volume: Volume);
    }
    public void PlayClockTick(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(ClockTickClip, volume: Volume);
    }
}
