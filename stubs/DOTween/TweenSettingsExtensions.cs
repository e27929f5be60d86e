// Replacement for DOTween's chained settings (DG.Tweening.TweenSettingsExtensions and
// TweenExtensions), written from the game's callers. Settings apply to a tween that has not started.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>isIndependentUpdate true: the tween moves on unscaled time, so timeScale 0 does not stop it.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaledTime = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Adds a tween at the end of the sequence; it then plays as part of the sequence only.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play on their own once made; Play has nothing left to start.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Kills the tween, first moving it to its end if complete is true.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && !t.killed && t.loops >= 0)
                t.Goto(float.MaxValue);
            t.killed = true;
            DOTween.Remove(t);
        }
    }
}
