using System;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the game's sounds. Each AudioTypes has its clips in sounds (one is picked at random when
/// there are several); interface sounds, game sounds and a second game channel play on sources of
/// their own. An opened window or pause, a comic and an ad each switch the mixer to their
/// snapshot: an ad mutes everything, a comic comes next, then a window or pause.
/// </summary>
public class SoundsController : MonoBehaviour
{
    /// <summary>
    /// The mixer outputs that audio sources are routed to (mixerGroups holds one for each).
    /// </summary>
    public enum OutputTypes
    {
        SOUNDS,
        MUSIC,
        UI
    }

    /// <summary>
    /// The clips of one sound.
    /// </summary>
    [Serializable]
    public class SoundEntry
    {
        public AudioTypes type;
        public AudioClip[] clips;
    }

    private const float SNAPSHOT_TRANSITION_TIME = 0.2f;

    public static SoundsController instance;

    public SoundEntry[] sounds = new SoundEntry[0];
    public AudioMixerGroup[] mixerGroups = new AudioMixerGroup[0];
    public AudioMixerSnapshot normalSnapshot;
    public AudioMixerSnapshot pauseSnapshot;
    public AudioMixerSnapshot comicsSnapshot;
    public AudioMixerSnapshot mutedSnapshot;

    private AudioSource uiSource;
    private AudioSource soundSource;
    private AudioSource secondarySource;

    private bool windowOpened;
    private bool paused;
    private bool comics;
    private bool adMuted;

    void Awake()
    {
        instance = this;
        uiSource = CreateSource(OutputTypes.UI);
        soundSource = CreateSource(OutputTypes.SOUNDS);
        secondarySource = CreateSource(OutputTypes.SOUNDS);
    }

    AudioSource CreateSource(OutputTypes output)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = GetMixerGroup(output);
        return source;
    }

    /// <summary>
    /// The mixer group of the output, or null (the default output) when the scene gives none.
    /// </summary>
    public static AudioMixerGroup GetMixerGroup(OutputTypes type)
    {
        return (int)type < instance.mixerGroups.Length ? instance.mixerGroups[(int)type] : null;
    }

    /// <summary>
    /// Plays on the interface source; index picks one of the type's clips, -1 any of them.
    /// </summary>
    public void PlaySoundUI(AudioTypes type, int index = -1)
    {
        Play(uiSource, GetClip(type, index), false);
    }

    public void PlaySound(AudioTypes type, bool loop = false)
    {
        PlaySound(GetSoundClip(type), loop);
    }

    public void PlaySound(AudioClip clip, bool loop)
    {
        Play(soundSource, clip, loop);
    }

    /// <summary>
    /// Plays on the second game source, so the sound on the first goes on.
    /// </summary>
    public void PlaySoundSecondary(AudioTypes type)
    {
        Play(secondarySource, GetSoundClip(type), false);
    }

    public void PlayRandomSound(AudioTypes[] types)
    {
        PlaySound(GetRandomSoundClip(types), false);
    }

    /// <summary>
    /// One of the type's clips, or null when it has none.
    /// </summary>
    public AudioClip GetSoundClip(AudioTypes type)
    {
        return GetClip(type, -1);
    }

    public AudioClip GetRandomSoundClip(AudioTypes[] types)
    {
        return GetSoundClip(types[Random.Range(0, types.Length)]);
    }

    AudioClip GetClip(AudioTypes type, int index)
    {
        foreach (SoundEntry entry in sounds)
        {
            if (entry.type != type || entry.clips == null || entry.clips.Length == 0)
            {
                continue;
            }
            if (index < 0 || index >= entry.clips.Length)
            {
                index = Random.Range(0, entry.clips.Length);
            }
            return entry.clips[index];
        }
        return null;
    }

    void Play(AudioSource source, AudioClip clip, bool loop)
    {
        if (clip == null)
        {
            return;
        }
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// A window (pause false) or the pause and the item panel (pause true) opened. Each is closed
    /// by OnWindoworPauseClose with the same flag, so closing the pause over a window keeps the
    /// window's snapshot.
    /// </summary>
    public void OnWindowOrPauseOpen(bool pause = true)
    {
        if (pause)
        {
            paused = true;
        }
        else
        {
            windowOpened = true;
        }
        UpdateSnapshot();
    }

    public void OnWindoworPauseClose(bool pause = true)
    {
        if (pause)
        {
            paused = false;
        }
        else
        {
            windowOpened = false;
        }
        UpdateSnapshot();
    }

    /// <summary>
    /// Mutes the game's sound while an ad plays.
    /// </summary>
    public void ADMute(bool mute)
    {
        adMuted = mute;
        UpdateSnapshot();
    }

    public void EnableComicsSnapshot(bool enable)
    {
        comics = enable;
        UpdateSnapshot();
    }

    void UpdateSnapshot()
    {
        AudioMixerSnapshot snapshot = normalSnapshot;
        if (adMuted)
        {
            snapshot = mutedSnapshot;
        }
        else if (comics)
        {
            snapshot = comicsSnapshot;
        }
        else if (paused || windowOpened)
        {
            snapshot = pauseSnapshot;
        }

        // A scene without a mixer has no snapshots; the sources then play unchanged.
        if (snapshot != null)
        {
            snapshot.TransitionTo(SNAPSHOT_TRANSITION_TIME);
        }
    }
}
