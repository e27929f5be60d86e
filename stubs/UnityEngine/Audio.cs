// Stand-ins for UnityEngine.AudioSource and AudioClip: the source keeps its clip, volume, output
// group and time, and plays a clip for the clip's length of real time (a clip without samples has
// length 0). No sound is made.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _time;
        [NonSerialized] private float _stamp;

        public float time
        {
            get { return _playing ? _time + Time.realtimeSinceStartup - _stamp : _time; }
            set
            {
                _time = value;
                _stamp = Time.realtimeSinceStartup;
            }
        }

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || time < clip.length); }
        }

        public void Play()
        {
            time = 0f;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _time = 0f;
        }
    }
}
