using System;
using UnityEngine;

/// <summary>
/// One of the dogs the player can play: its name, whether it is free to use, and its bark.
/// </summary>
[Serializable]
public class DogAnimation
{
    [Serializable]
    public class SoundEntry
    {
        public AudioClip clip;
    }

    public string DogName;
    public bool isFree;
    public SoundEntry BarkEntry = new SoundEntry();

    /// <summary>
    /// A locked dog can only be played during a trial (TrialDogManager).
    /// </summary>
    public bool IsAvailableForUse()
    {
        return isFree;
    }
}
