// Stand-ins for UnityEngine.AudioSource and AudioClip: the source keeps its clip, time and play
// state; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
