// Stand-in for UnityEngine.Audio.AudioMixerGroup: the mixer output an AudioSource is routed to;
// nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
