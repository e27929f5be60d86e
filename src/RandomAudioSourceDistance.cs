/*
 * Sets the AudioSource volume from the distance between this object and the dog's position in the
 * current frame. The volume falls linearly from 1 beside the dog to 0 at maxDistance and is muted
 * beyond that. Sources that are not tree sources pick a random clip whenever nothing is playing.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class RandomAudioSourceDistance : MonoBehaviour {
    public bool autoWork = true;
    public Transform dogTransform;
    public float maxDistance;
    public AudioSource source;
    public AudioClip[] randomClips;
    public bool isTreeSource;

    /// <summary>
    /// Static scratch value shared by every instance and rewritten on each Update.
    /// </summary>
    static float distance;

    void OnEnable()
    {
        if (dogTransform == null)
            dogTransform = Singleton<PlayerController>.Instance.transform;
    }

	void Update () {
        // A source that works by itself goes on to pick a random clip once its clip has ended.
        if (!source.isPlaying && !autoWork) return;
        if (Time.timeScale == 0) return;

        if (dogTransform == null) return;

        // The distance uses DogBehaviour.DOG_POS_IN_CURRENT_FRAME; dogTransform serves only as the
        // null check above.
        distance = Vector3.Distance(DogBehaviour.DOG_POS_IN_CURRENT_FRAME, transform.position);

        if (distance > maxDistance)
        {
            source.volume = 0;
            return;
        }
        // Example: with maxDistance 10 and a distance of 4, the volume is 1 - 0.4 = 0.6.
        source.volume = 1 - distance / maxDistance;

        if (isTreeSource)
            return;

        if(!source.isPlaying)
        {
            // Random.Range with int bounds excludes the upper bound, so every clip can be picked.
            // randomClips must not be empty.
            source.clip = randomClips[Random.Range(0, randomClips.Length)];
            source.Play();
        }
        if (!autoWork)
            return;
    }

    public void StartPlay(AudioClip clip)
    {
        // Playing starts before the direct Update, so the guard at the top of Update passes even
        // when autoWork is off.
        source.clip = clip;
        source.Play();
        Update(); // need for fast play
    }

    public void StartPlay()
    {
        source.clip = randomClips[Random.Range(0, randomClips.Length)];
        source.Play();
        // Tree sources skip the direct Update and keep their current volume until the next frame.
        if (!isTreeSource)
            Update(); // need for fast play
    }
}
