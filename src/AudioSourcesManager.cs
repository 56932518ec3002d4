/*
 * Keeps pools of pre-created AudioSource objects for music and for sound effects. Each play
 * request takes the first pooled item whose isBooked() is false, and the clip's requested volume
 * is scaled by a persisted volume for its category. Awake must run before any play call, because
 * it sets the static Instance, creates the storage items and fills both pools to MusicSourcesCount
 * and SoundSourcesCount. Each item keeps the volume it was asked to play at, so a music volume
 * change can rescale looping music that is already playing without restarting it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityModules.DB;

public class AudioSourcesManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a second manager that wakes later replaces the first one here.
    /// </summary>
    public static AudioSourcesManager Instance = null;
    public BoolStorageItem SoundMuteStorage;
    public BoolStorageItem MusicMuteStorage;
    public FloatStorageItem SoundVolumeStorage;
    public FloatStorageItem MusicVolumeStorage;
    public float MusicVolume
    {
        get
        {
            return MusicVolumeStorage.Get();
        }
    }
    public float SoundsVolume
    {
        get
        {
            return SoundVolumeStorage.Get();
        }
    }

    /// <summary>
    /// Saves the new level, then rescales looping music that is already playing; sounds already
    /// playing keep their level, since only later PlaySound calls read SoundsVolume.
    /// </summary>
    internal void SetMusicVolume(float val)
    {
        MusicVolumeStorage.Set(val).Save();
        FixTemproraryPlayingMusicsVolume();
    }
    internal void SetSoundVolume(float val)
    {
        SoundVolumeStorage.Set(val).Save();
    }

    void Awake()
    {
        Instance = this;
        SoundMuteStorage = new BoolStorageItem("mute_sound");
        MusicMuteStorage = new BoolStorageItem("mute_music");
        // Both volumes default to 1, so until the user changes them a clip plays at exactly the
        // volume its caller passed.
        SoundVolumeStorage = new FloatStorageItem("sound_volume", 1);
        MusicVolumeStorage = new FloatStorageItem("music_volume", 1);
        // The pool sizes are read only here, so changing the counts after Awake does not resize
        // the pools.
        for (int i = 0; i < MusicSourcesCount; i++)
        {
            MusicSources.Add(CreateAudioSourceItem());
        }

        for (int i = 0; i < SoundSourcesCount; i++)
        {
            SoundsSources.Add(CreateAudioSourceItem());
        }
    }

    /// <summary>
    /// Each source gets its own child object, so it moves and is destroyed with the manager.
    /// playOnAwake is cleared so it stays silent until PlaySound or PlayMusic starts it.
    /// </summary>
    AudioSourceItem CreateAudioSourceItem()
    {
        GameObject go = new GameObject();
        go.name = "AudioSource";

        go.transform.SetParent(this.gameObject.transform);
        var audioSource = go.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        var audioSourceItem = go.AddComponent<AudioSourceItem>();
        audioSourceItem.Source = audioSource;

        return audioSourceItem;
    }

    public void FixTemproraryPlayingMusicsVolume()
    {
        foreach (AudioSourceItem i in MusicSources)
        {
            if (i.isBooked() && i.Source.loop)
            {
                // Uses the volume first requested, not the current one: a request of 0.7 with a
                // music volume of 0.5 gives 0.35. Non-looping music keeps its old level.
                i.Source.volume = i.PlayedVolume * MusicVolume;
            }
        }
    }

    /// <summary>
    /// Returns null for a null clip, when sound is muted, or when every source is booked; the
    /// request is dropped, not queued.
    /// </summary>
    public AudioSourceItem PlaySound(AudioClip clip, float Volume = .7f, float pitch = 1)
    {
        if (clip == null)
        {
            return null;
        }

        if (SoundMuteStorage.Get())
        {
            return null;
        }
        foreach (AudioSourceItem i in SoundsSources)
        {
            if (!i.isBooked())
            {
                // Rewinds because the pooled source may last have stopped partway through another
                // clip.
                i.Source.time = 0;
                i.Source.clip = clip;
                i.PlayedVolume = Volume;
                // With the default volume of 0.7 and a sound volume of 0.8, the source plays at
                // 0.56.
                i.Source.volume = Volume * SoundsVolume;
                i.Source.pitch = pitch;
                i.Source.Play();
                return i;
            }
        }

        return null;
    }

    public AudioSourceItem PlayMusic(AudioClip clip, float Volume = .7f, bool Loop = false)
    {
        if (clip == null)
        {
            return null;
        }
        // Muted non-looping music is dropped. Looping music still starts, and MuteTemprorary is
        // then called on its item.
        bool muted = MusicMuteStorage.Get();
        if (muted && !Loop)
        {
            return null;
        }
        foreach (AudioSourceItem i in MusicSources)
        {
            // Unlike the sound pool, this loop also skips items whose Source is null.
            if (i.Source != null && !i.isBooked())
            {
                i.Source.clip = clip;
                i.PlayedVolume = Volume;
                i.Source.volume = Volume * MusicVolume;
                i.Source.loop = Loop;
                i.Source.Play();

                if (muted && Loop)
                {
                    i.MuteTemprorary();
                }
                return i;
            }
        }

        return null;
    }

    /// <summary>
    /// Read in Awake to size the pools, so they must be set before Awake runs, for example in the
    /// inspector.
    /// </summary>
    public int MusicSourcesCount = 5;
    public int SoundSourcesCount = 8;

    List<AudioSourceItem> MusicSources = new List<AudioSourceItem>();

    List<AudioSourceItem> SoundsSources = new List<AudioSourceItem>();
}
