// Stand-in for the DOTween plug-in (DG.Tweening): the DO* shortcuts on Unity components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tween shortcuts on transforms, UI and sprites, and DOKill by target.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens of this target; complete = jump to their end and fire OnComplete.</summary>
        public static void DOKill(this Component target, bool complete = false) => DOTweenManager.Kill(target, complete);

        /// <summary>Moves the world x to endValue (snapping is not supported).</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        /// <summary>Moves the world y to endValue (snapping is not supported).</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        /// <summary>Moves the local y to endValue (snapping is not supported).</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        /// <summary>Scales to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Lerp, endValue, duration);

        /// <summary>Adds a decaying oscillation of punch to the scale, which ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tweener<Vector3>(target, () => target.localScale, v => target.localScale = v, (s, e, t) =>
            {
                float wave = (float)System.Math.Sin(t * vibrato * System.Math.PI);
                if (wave < 0f)
                {
                    wave *= elasticity;
                }
                return s + punch * (wave * (1f - t));
            }, Vector3.zero, duration);
        }

        /// <summary>Shakes the local position in x and y by random offsets within strength (vibrato new offsets
        /// over the duration, shrinking if fadeOut); it ends where it began. Randomness and snapping are ignored.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int shake = -1;
            Vector3 offset = Vector3.zero;
            return new Tweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, (s, e, t) =>
            {
                if (t >= 1f)
                {
                    return s;
                }
                int now = (int)(t * vibrato);
                if (now != shake)
                {
                    shake = now;
                    offset = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
                }
                return s + offset * (fadeOut ? 1f - t : 1f);
            }, Vector3.zero, duration);
        }

        /// <summary>Changes the image's color to endValue.</summary>
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new Tweener<Color>(target, () => target.color, c => target.color = c, (a, b, t) =>
                new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)), endValue, duration);
        }

        /// <summary>Moves the anchored position to endValue.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, (a, b, t) =>
                new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t)), endValue, duration);
        }

        /// <summary>Moves the anchored x to endValue.</summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        /// <summary>Moves the anchored y to endValue.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        /// <summary>Fades the sprite's alpha to endValue.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration);
        }

        static Tweener Float(Object target, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            return new Tweener<float>(target, getter, setter, Lerp, endValue, duration);
        }

        // Unclamped, so OutBack and InBack overshoot; exactly b at t = 1.
        static float Lerp(float a, float b, float t)
        {
            return t == 1f ? b : a + (b - a) * t;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }
    }
}
