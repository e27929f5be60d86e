// Replacement for DOTween's enums and callback type (DG.Tweening), written from the game's callers:
// the eases, loop types and rotate modes the game names, and the default ease (OutQuad).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only seven of DOTween's eases.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        InOutCubic,
        OutBack,
        InBounce,
        OutBounce
    }

    /// <summary>
    /// This stub has only Restart and Yoyo; DOTween's LoopType also has Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// This stub has only Fast and FastBeyond360; DOTween also offers WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    internal static class EaseCurve
    {
        /// <summary>The eased position (0..1, OutBack overshoots) for a linear position t.</summary>
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InOutCubic:
                    if (t < 0.5f)
                        return 4f * t * t * t;
                    t = 2f * t - 2f;
                    return 0.5f * t * t * t + 1f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return -t * (t - 2f);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
                return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
