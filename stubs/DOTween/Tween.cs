// Replacement for DOTween's Tween, Tweener and Sequence (DG.Tweening), written from the game's
// callers. A tween waits its delay, captures its start value, then moves its target's value to the
// end value over its duration along its ease, loops (Restart or Yoyo; -1 = endless) and runs
// OnComplete when its last loop ends. Sequences play their appended tweens one after another and
// loop by Restart (the game loops no sequence by Yoyo).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool unscaledTime;
        internal TweenCallback onComplete;
        internal bool inSequence;
        internal bool killed;
        internal bool complete;
        internal float elapsed;
        internal int createdFrame;
        bool _startupDone;
        int _lastCycle = -1;

        /// <summary>The full length of the tween: its delay and all its loops (endless: its delay and one loop).</summary>
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        /// <summary>True when the target is an engine object that has been destroyed.</summary>
        internal bool TargetGone
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        /// <summary>Moves the tween to a time counted from its start, its delay included.</summary>
        internal void Goto(float time)
        {
            if (time < delay)
                return;
            if (!_startupDone)
            {
                _startupDone = true;
                Startup();
            }
            float t = time - delay;
            // A tenth of a millisecond of slack, so that frame times that add up to the duration finish it.
            bool done = duration <= 0f || (loops >= 0 && t >= duration * loops - 0.0001f);
            int cycle;
            float position;
            if (done)
            {
                cycle = Math.Max(loops, 1) - 1;
                position = duration;
            }
            else
            {
                cycle = (int)(t / duration);
                position = t - cycle * duration;
            }
            if (cycle != _lastCycle)
            {
                if (_lastCycle >= 0)
                    OnNewCycle();
                _lastCycle = cycle;
            }
            float linear = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
                linear = 1f - linear;
            Apply(EaseCurve.Evaluate(ease, linear));
            if (done && !complete)
            {
                complete = true;
                Call(onComplete);
            }
        }

        /// <summary>Puts a started tween back at its start values, ready to play again.</summary>
        internal void Rewind()
        {
            if (!_startupDone)
                return;
            Apply(0f);
            complete = false;
            _lastCycle = -1;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        internal abstract void Startup();

        internal abstract void Apply(float position);

        internal virtual void OnNewCycle()
        {
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> _startup;
        Action<float> _apply;

        /// <summary>startup reads the start value and returns the setter for an eased position.</summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            ease = Ease.OutQuad;
            _startup = startup;
        }

        internal override void Startup()
        {
            if (!TargetGone)
                _apply = _startup();
        }

        internal override void Apply(float position)
        {
            if (_apply != null && !TargetGone)
                _apply(position);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween tween)
        {
            DOTween.Remove(tween);
            tween.inSequence = true;
            _items.Add(new KeyValuePair<float, Tween>(duration, tween));
            duration += tween.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float position)
        {
            float time = position * duration;
            foreach (KeyValuePair<float, Tween> item in _items)
                if (!item.Value.complete)
                    item.Value.Goto(position >= 1f ? float.MaxValue : time - item.Key);
        }

        /// <summary>A new loop: the last pass is played to its end, then the tweens are rewound in reverse order.</summary>
        internal override void OnNewCycle()
        {
            Apply(1f);
            for (int i = _items.Count - 1; i >= 0; i--)
                _items[i].Value.Rewind();
        }
    }
}
