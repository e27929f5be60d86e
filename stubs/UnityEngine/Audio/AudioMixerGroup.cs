// Stand-ins for UnityEngine.Audio.AudioMixerGroup (the mixer output an AudioSource is routed to)
// and AudioMixerSnapshot (a mixer state to move to); nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
