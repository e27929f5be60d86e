using UnityEngine;

/// <summary>
/// An NPC's voice: a random talking clip plays when it speaks in a tutorial dialog.
/// </summary>
public class NPCSounder : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] clips;

    public void StartTalk()
    {
        source.clip = clips.GetRandomClip();
        source.Play();
    }
}
