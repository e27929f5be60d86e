/*
 * Plays the audio source each time setSound is ticked, then clears the flag and seeks delay
 * seconds into the clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSoundController : MonoBehaviour 
{

    public AudioSource source;
    public AudioClip sound;
    public bool setSound = false;
    public float delay;

    void Update () 
    {
		if (setSound)
        {
            setSound = false;
            source.Play();
            source.time = delay;
        }
    }
}
