// Stand-ins for the engine's animation components. Nothing moves: the legacy Animation keeps its
// clips by name and plays a clip for its length of game time (isPlaying ends then); the Animator
// keeps the state last played and the triggers set, and simulates no state machine, so it is
// never in a transition. AnimationCurve is a real linear curve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>The clip's length in seconds; a clip without art has length 0.</summary>
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        private float _speed = 1f;
        private float _time;
        private float _stamp;
        internal bool playing;

        public AnimationClip clip { get; internal set; }

        public float length
        {
            get { return clip.length; }
        }

        public float speed
        {
            get { return _speed; }
            set
            {
                time = time;
                _speed = value;
            }
        }

        public float time
        {
            get
            {
                Settle();
                return playing ? _time + (Time.time - _stamp) * _speed : _time;
            }
            set
            {
                _time = value;
                _stamp = Time.time;
            }
        }

        /// <summary>A clip that has run to its end (or back to 0 at a negative speed) stops and rewinds.</summary>
        internal void Settle()
        {
            if (!playing)
                return;
            float t = _time + (Time.time - _stamp) * _speed;
            if (_speed >= 0f ? t >= length : t <= 0f)
            {
                playing = false;
                _time = 0f;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        [SerializeField] private List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        /// <summary>The state of the clip of that name; a clip not yet known is added with length 0 (and is the default clip if there is none).</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (_states.TryGetValue(name, out state))
                    return state;
                AnimationClip c = clip != null && clip.name == name ? clip : clips.Find(x => x != null && x.name == name);
                if (c == null)
                {
                    c = new AnimationClip { name = name };
                    clips.Add(c);
                }
                if (clip == null)
                    clip = c;
                state = new AnimationState { clip = c };
                _states[name] = state;
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states.Values)
                {
                    state.Settle();
                    if (state.playing)
                        return true;
                }
                return false;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        /// <summary>Plays the clip from its current time (0 unless set), stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            foreach (AnimationState other in _states.Values)
                if (other != state && other.playing)
                {
                    other.playing = false;
                    other.time = 0f;
                }
            state.Settle();
            if (!state.playing)
            {
                state.time = state.time;
                state.playing = true;
            }
            return true;
        }

        public void Sample()
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name)
        {
            return false;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] private string _state;
        [NonSerialized] internal readonly HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = _state };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private float _timeStart;
        [SerializeField] private float _valueStart;
        [SerializeField] private float _timeEnd;
        [SerializeField] private float _valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            if (_timeEnd <= _timeStart)
                return _valueStart;
            return Mathf.Lerp(_valueStart, _valueEnd, (time - _timeStart) / (_timeEnd - _timeStart));
        }
    }
}
