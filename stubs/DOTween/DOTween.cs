// Replacement for DOTween's manager (DG.Tweening.DOTween), written from the game's callers: it
// keeps the playing tweens and advances them each frame from its own hidden behaviour, made on first
// use as DOTween makes its "[DOTween]" object (and made again once the world has been reset).
// A tween starts moving in the frame after the one that made it; SetUpdate(true) tweens move on
// unscaled time. Finished tweens are killed; a tween whose target was destroyed is killed silently.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _driver;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween tween)
        {
            if (_driver == null)
            {
                _tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            tween.createdFrame = Time.frameCount;
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        /// <summary>Kills the tweens of a target, first moving them to their end if complete is true.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            return count;
        }

        internal static void Update()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.killed || t.createdFrame == Time.frameCount)
                    continue;
                if (t.TargetGone)
                {
                    t.killed = true;
                    continue;
                }
                t.elapsed += t.unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Goto(t.elapsed);
                if (t.complete)
                    t.killed = true;
            }
            _tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>DOTween's hidden behaviour: its Update advances the tweens.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }
}
