// Stand-in for the DOTween tween library (DG.Tweening): shortcut tweens on Transform, RectTransform and Graphic.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // The snapping arguments are always false in the game, so values are never rounded.
    public static class ShortcutExtensions
    {
        internal static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<float, float, float> AddF = (a, b) => a + b;
        internal static readonly Func<Vector3, Vector3, float, Vector3> LerpV3 =
            (a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        internal static readonly Func<Vector3, Vector3, Vector3> AddV3 = (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        internal static readonly Func<Vector2, Vector2, float, Vector2> LerpV2 = (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        internal static readonly Func<Vector2, Vector2, Vector2> AddV2 = (a, b) => new Vector2(a.x + b.x, a.y + b.y);
        internal static readonly Func<Color, Color, float, Color> LerpC =
            (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        internal static readonly Func<Color, Color, Color> AddC = (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);

        static TweenerCore<Vector3> V3(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.To(get, set, end, duration, LerpV3, AddV3, target);
        }

        static TweenerCore<float> F(Component target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return DOTween.To(get, set, end, duration, LerpF, AddF, target);
        }

        static Vector3 With(Vector3 v, int axis, float value) { if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value; return v; }
        static Vector2 With(Vector2 v, int axis, float value) { if (axis == 0) v.x = value; else v.y = value; return v; }

        /// <summary>
        /// In DOTween these shortcuts return a TweenerCore with three type arguments (value, end
        /// value and plugin options), and DOMoveX and its kin tween a whole Vector3 with one axis
        /// constrained; here they return one-argument TweenerCore types, and the X and Y variants
        /// tween a single float.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<float> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.x, v => target.position = With(target.position, 0, v), endValue, duration);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.x, v => target.localPosition = With(target.localPosition, 0, v), endValue, duration);
        }

        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, v => target.localPosition = With(target.localPosition, 1, v), endValue, duration);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float> DOScaleX(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.x, v => target.localScale = With(target.localScale, 0, v), endValue, duration);
        }

        public static TweenerCore<float> DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, v => target.localScale = With(target.localScale, 1, v), endValue, duration);
        }

        // Fast turns each angle the short way round; LocalAxisAdd adds the angles to the current ones.
        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = V3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
            // In this stub every mode except LocalAxisAdd, including FastBeyond360 and
            // WorldAxisAdd, takes the short way round; in DOTween, FastBeyond360 can turn past a
            // full circle and WorldAxisAdd adds the angles about world axes.
            if (mode == RotateMode.LocalAxisAdd) t.isRelative = true;
            else t.resolveEnd = (s, e) => new Vector3(s.x + Turn(s.x, e.x), s.y + Turn(s.y, e.y), s.z + Turn(s.z, e.z));
            return t;
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f; else if (d <= -180f) d += 360f;
            return d;
        }

        // Moves to endValue while hopping numJumps times, each jumpPower high.
        public static TweenerCore<Vector3> DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // DOTween's DOJump gives a Sequence, while this stub gives one tweener whose lerp adds
            // a parabola to y. Each hop peaks at jumpPower halfway through, where f is 0.5 and 4 *
            // 0.5 * 0.5 is 1.
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration, (a, b, t) =>
            {
                float f = t >= 1 ? 0 : t * numJumps % 1f;
                var p = LerpV3(a, b, t);
                p.y += jumpPower * 4 * f * (1 - f);
                return p;
            }, AddV3, target);
        }

        // Wobbles the scale vibrato times around its start and comes back to it; randomness is not modelled.
        public static TweenerCore<Vector3> DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, Vector3.zero, duration, (a, b, t) =>
            {
                float o = strength * (fadeOut ? 1 - t : 1) * (float)Math.Sin(2 * Math.PI * vibrato * t);
                return new Vector3(a.x + o, a.y + o, a.z + o);
            }, AddV3, target).SetEase(Ease.Linear);
        }

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, LerpV2, AddV2, target);
        }

        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.x, v => target.anchoredPosition = With(target.anchoredPosition, 0, v), endValue, duration);
        }

        public static TweenerCore<float> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.y, v => target.anchoredPosition = With(target.anchoredPosition, 1, v), endValue, duration);
        }

        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration)
        {
            return F(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static TweenerCore<Color> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, v => target.color = v, endValue, duration, LerpC, AddC, target);
        }

        // Kills the running tweens whose target is this component (or this transform).
        public static void DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag and returns how many tweens it killed,
            // while this stub has neither.
            DOTween.Kill(target);
        }
    }
}
