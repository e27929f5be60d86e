/*
 * On Start, routes the attached AudioSource to the mixer group for its output type, then removes
 * itself because the work is done once.
 */
using UnityEngine;
using UnityEngine.Audio;


[RequireComponent(typeof(AudioSource))]
public class AudioSourceOutputSetter : MonoBehaviour
{
    public SoundsController.OutputTypes type;

    void Start()
    {
        GetComponent<AudioSource>().outputAudioMixerGroup = SoundsController.GetMixerGroup(type);
        Destroy(this);
    }
}
