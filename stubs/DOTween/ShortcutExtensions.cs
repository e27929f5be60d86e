// Replacement for DOTween's shortcuts on Transform and Component (DG.Tweening.ShortcutExtensions),
// written from the game's callers: move, scale and rotate tweens, and DOKill. Each tween reads its
// start value when it starts (after its delay) and sets the end value exactly when it ends.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.To(target, duration, delegate
            {
                Vector3 from = target.position;
                return delegate (float p) { target.position = Tweens.Lerp(from, endValue, p, snapping); };
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.To(target, duration, delegate
            {
                Vector3 from = target.localPosition;
                return delegate (float p) { target.localPosition = Tweens.Lerp(from, endValue, p, snapping); };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.localPosition.y;
                return delegate (float p)
                {
                    Vector3 v = target.localPosition;
                    v.y = Tweens.Lerp(from, endValue, p, snapping);
                    target.localPosition = v;
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                Vector3 from = target.localScale;
                return delegate (float p) { target.localScale = Tweens.Lerp(from, endValue, p, false); };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.localScale.x;
                return delegate (float p)
                {
                    Vector3 v = target.localScale;
                    v.x = Tweens.Lerp(from, endValue, p, false);
                    target.localScale = v;
                };
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                float from = target.localScale.y;
                return delegate (float p)
                {
                    Vector3 v = target.localScale;
                    v.y = Tweens.Lerp(from, endValue, p, false);
                    target.localScale = v;
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.To(target, duration, Tweens.Rotate(() => target.rotation, q => target.rotation = q, endValue, mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.To(target, duration, Tweens.Rotate(() => target.localRotation, q => target.localRotation = q, endValue, mode));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweens.To(target, duration, delegate
            {
                Quaternion from = target.localRotation;
                float sign = from.x * endValue.x + from.y * endValue.y + from.z * endValue.z + from.w * endValue.w < 0f ? -1f : 1f;
                return delegate (float p)
                {
                    if (p >= 1f)
                    {
                        target.localRotation = endValue;
                        return;
                    }
                    float q = 1f - p, r = p * sign;
                    Quaternion v = new Quaternion(from.x * q + endValue.x * r, from.y * q + endValue.y * r, from.z * q + endValue.z * r, from.w * q + endValue.w * r);
                    float n = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z + v.w * v.w);
                    target.localRotation = n > 0f ? new Quaternion(v.x / n, v.y / n, v.z / n, v.w / n) : endValue;
                };
            });
        }

        /// <summary>Kills the tweens made on this target (a shortcut's target is the object it was called on).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    /// <summary>What the shortcuts share: making a tween, and the in-between values.</summary>
    internal static class Tweens
    {
        public static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            Tweener t = new Tweener(target, duration, startup);
            DOTween.Add(t);
            return t;
        }

        public static float Lerp(float from, float to, float p, bool snapping)
        {
            float v = p >= 1f ? to : from + (to - from) * p;
            return snapping ? (float)Math.Round(v) : v;
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float p, bool snapping)
        {
            return new Vector3(Lerp(from.x, to.x, p, snapping), Lerp(from.y, to.y, p, snapping), Lerp(from.z, to.z, p, snapping));
        }

        public static Vector2 Lerp(Vector2 from, Vector2 to, float p, bool snapping)
        {
            return new Vector2(Lerp(from.x, to.x, p, snapping), Lerp(from.y, to.y, p, snapping));
        }

        /// <summary>
        /// Turns Euler angles from the start rotation towards endValue: Fast takes the shorter way
        /// round on each axis, FastBeyond360 turns by the full difference (720 = two turns).
        /// </summary>
        public static Func<Action<float>> Rotate(Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, RotateMode mode)
        {
            return delegate
            {
                Vector3 from = get().eulerAngles;
                Vector3 change = endValue - from;
                if (mode == RotateMode.Fast)
                    change = new Vector3(Shorter(change.x), Shorter(change.y), Shorter(change.z));
                return delegate (float p) { set(p >= 1f ? Quaternion.Euler(endValue) : Quaternion.Euler(from + change * p)); };
            };
        }

        static float Shorter(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
                return degrees - 360f;
            if (degrees < -180f)
                return degrees + 360f;
            return degrees;
        }
    }
}
