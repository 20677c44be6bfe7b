// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade, ...), headless.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>DOTween's shortcuts on engine objects. Each tween's target is the object it is called on.</summary>
    public static class ShortcutExtensions
    {
        #region Transform
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // This DOMove takes no snapping argument, unlike DOTween's, which has an optional one.
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        /// <summary>Turns to the end angles by the shortest way on each axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 delta = new Vector3(DeltaAngle(start.x, endValue.x), DeltaAngle(start.y, endValue.y), DeltaAngle(start.z, endValue.z));
                return p => target.eulerAngles = start + delta * p;
            });
        }

        /// <summary>Shakes the local rotation by punch, swinging 10 times with a shrinking swing, back to the start.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration)
        {
            // Vibrato is fixed at 10 swings here and there is no elasticity setting, unlike
            // DOTween's DOPunchRotation, which takes both as optional arguments.
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                return p => target.localEulerAngles = start + punch * ((1 - p) * MathF.Sin(p * MathF.PI * 10));
            });
        }
        #endregion

        #region Graphics
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Float(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 start = target.sizeDelta;
                return p => target.sizeDelta = start + (endValue - start) * p;
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Float(target, () => target.orthographicSize, s => target.orthographicSize = s, endValue, duration);
        }

        /// <summary>Tweens a float property of the material.</summary>
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }
        #endregion

        /// <summary>Kills the tweens whose target is this object (a component, a material, ...); with complete, they jump to their end and fire OnComplete.</summary>
        public static void DOKill(this UnityEngine.Object target, bool complete = false)
        {
            // Returns nothing in this stub, whereas DOTween's DOKill returns the number of tweens
            // it killed.
            DOTweenComponent.Kill(target, complete);
        }

        #region Helpers
        private static Tweener Float(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = get();
                return p => set(start + (endValue - start) * p);
            });
        }

        private static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = get();
                return p => set(start + (endValue - start) * p);
            });
        }

        private static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color s = get();
                return p => set(new Color(s.r + (endValue.r - s.r) * p, s.g + (endValue.g - s.g) * p,
                    s.b + (endValue.b - s.b) * p, s.a + (endValue.a - s.a) * p));
            });
        }

        private static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : (d < -180 ? d + 360 : d);
        }
        #endregion
    }
}
