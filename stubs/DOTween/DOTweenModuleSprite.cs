// Replacement for DOTween's SpriteRenderer shortcut (DG.Tweening.DOTweenModuleSprite), written from
// the game's callers: DOFade moves the renderer colour's alpha.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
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
    }
}
