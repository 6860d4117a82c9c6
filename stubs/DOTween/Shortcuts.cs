// Replacement for the DOTween tween library (DG.Tweening): the shortcut tweens the scripts call on
// transforms, the camera, sprites, UI images and canvas groups. Start values are read when a tween
// first runs.
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vector(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = default, to = default;
            return new Tweener(target, duration, () => { from = get(); to = end(from); }, p => set(Vector3.LerpUnclamped(from, to, p)));
        }

        static Tweener Float(Object target, float duration, Func<float> get, Action<float> set, float to)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = get(), p => set(from + (to - from) * p));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = v, _ => endValue);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue);

        /// <summary>Moves in a straight line to endValue while hopping numJumps arcs of jumpPower height.</summary>
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            var jump = new Tweener(t, duration, () => from = t.position, p =>
                t.position = Vector3.LerpUnclamped(from, endValue, p) + Vector3.up * jumpPower * Mathf.Abs(Mathf.Sin(p * numJumps * Mathf.PI)));
            jump.ease = Ease.Linear;
            Sequence s = DOTween.Sequence().Append(jump);
            s.target = t;
            s.ease = Ease.OutQuad;
            return s;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, _ => endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        /// <summary>Turns the short way round to the given euler angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            static float Near(float from, float to) => from + ((to - from) % 360f + 540f) % 360f - 180f;
            return Vector(t, duration, () => t.eulerAngles, v => t.eulerAngles = v,
                f => new Vector3(Near(f.x, endValue.x), Near(f.y, endValue.y), Near(f.z, endValue.z)));
        }

        /// <summary>Jitters around the start position, fading out, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored in this stub, which draws a fresh random offset
            // every frame. DOTween uses them to set how often and how randomly the shake moves.
            Vector3 from = default;
            var tween = new Tweener(t, duration, () => from = t.position, p =>
            {
                if (p >= 1f) { t.position = from; return; }
                float k = fadeOut ? 1f - p : 1f;
                var offset = new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), 0) * k;
                if (snapping) offset = new Vector3((float)Math.Round(offset.x), (float)Math.Round(offset.y), 0);
                t.position = from + offset;
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            c.transform.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, false, fadeOut);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            Color from = default;
            return new Tweener(r, duration, () => from = r.color, p => r.color = Color.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Float(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue);

        public static Tweener DOFade(this Image i, float endValue, float duration) =>
            Float(i, duration, () => i.color.a, a => i.color = new Color(i.color.r, i.color.g, i.color.b, a), endValue);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Float(g, duration, () => g.alpha, a => g.alpha = a, endValue);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, _ => endValue);

        /// <summary>
        /// snapping is ignored in this stub. DOTween rounds the values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            Float(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) =>
            Float(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
    }
}
