/*
 * Holds the shared sound clips assigned in the Inspector and plays each one through
 * AudioSourcesManager.Instance. PlayPointChangeClip and PlayClickClip use fixed volumes of 1 and
 * 0.8. The other methods take an optional volume that defaults to 0.9 for the whoosh and 0.7 for
 * the rest.
 */
using UnityEngine;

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


    /// <summary>
    /// PlayerProfileUI calls this once per counting step, so a large point gain plays up to 29
    /// quick clips.
    /// </summary>
    public void PlayPointChangeClip()
    {
        AudioSourcesManager.Instance.PlaySound(PointChangeClip, Volume: 1);
    }
    public void PlayClickClip()
    {
        AudioSourcesManager.Instance.PlaySound(ClickClip, Volume: 0.8f);
    }
    public void PlayWooshClip(float Volume = 0.9f)
    {
        AudioSourcesManager.Instance.PlaySound(WooshClip, Volume: Volume);
    }
    public void PlayDialogsClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(DialogsClip, Volume: Volume);
    }
    public void PlayNotificationClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(NotificationClip, Volume: Volume);
    }
    public void PlayDialogsCloseClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(DialogsCloseClip, Volume: Volume);
    }

    public void PlayBreakingNewsClip(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(BreakingNewsClip, Volume: Volume);
    }
    /// <summary>
    /// The parliament scene plays this at 0.7 on each timer change during the last 15 seconds.
    /// </summary>
    public void PlayClockTick(float Volume = 0.7f)
    {
        AudioSourcesManager.Instance.PlaySound(ClockTickClip, Volume: Volume);
    }
}
