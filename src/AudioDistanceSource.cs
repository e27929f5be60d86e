using UnityEngine;

/// <summary>
/// A sound of a world object that fades with the dog's distance: full at the dog, silent from
/// maxDistance on. While disabled the volume stays as it is.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioDistanceSource : MonoBehaviour
{
    public float maxDistance = 10f;
    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        float distance = Vector3.Distance(DogBehaviour.DOG_POS_IN_CURRENT_FRAME, transform.position);
        source.volume = distance >= maxDistance ? 0f : 1f - distance / maxDistance;
    }

    public void StartPlay(AudioClip clip)
    {
        source.clip = clip;
        source.Play();
        Update();
    }
}
