// Replacement for DOTween's UI shortcuts (DG.Tweening.DOTweenModuleUI), written from the game's
// callers: DOFade on an Image's colour alpha and on a CanvasGroup's alpha; DOSizeDelta and
// DOAnchorPosX on a RectTransform.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut hands Tweens.To a setup delegate that reads the target's current value as the
    /// start and returns a setter that lerps from that start to endValue by progress p.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.color.a;
                return delegate (float p)
                {
                    Color c = target.color;
                    c.a = Tweens.Lerp(from, endValue, p, false);
                    target.color = c;
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.alpha;
                return delegate (float p) { target.alpha = Tweens.Lerp(from, endValue, p, false); };
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.To(target, duration, delegate
            {
                Vector2 from = target.sizeDelta;
                return delegate (float p) { target.sizeDelta = Tweens.Lerp(from, endValue, p, snapping); };
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.anchoredPosition.x;
                return delegate (float p)
                {
                    Vector2 v = target.anchoredPosition;
                    v.x = Tweens.Lerp(from, endValue, p, snapping);
                    target.anchoredPosition = v;
                };
            });
        }
    }
}
