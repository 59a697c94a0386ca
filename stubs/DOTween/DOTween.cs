// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the chained settings and the DO* shortcuts
// src calls on engine, UI and TextMeshPro components (TMP text takes the Graphic ones).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) => Tweener.Create(null, getter, setter, endValue, duration);
        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) => To(() => startValue, setter, endValue, duration);
        public static Tweener Shake(Func<Vector3> getter, Action<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool ignoreZAxis, bool fadeOut) =>
            Tweener.Shake(null, getter, setter, duration, new Vector3(strength, strength, ignoreZAxis ? 0f : strength), vibrato, randomness, fadeOut);

        /// <summary>Kills the tweens of a target (completing them first if asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => ForTarget(targetOrId, t => t.Kill(complete));
        internal static int ForTarget(object target, Action<Tween> act)
        {
            var found = TweenDriver.Live.Where(t => Equals(t.target, target)).ToList();
            found.ForEach(act);
            return found.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        /// <summary>Jumps to the given end value now and tweens back to the value held before.</summary>
        public static Tweener From(this Tweener t) { t.from(); return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => Tweener.Create(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Axis(t, () => t.position, v => t.position = v, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Axis(t, () => t.position, v => t.position = v, 1, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => Tweener.Create(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) => Axis(t, () => t.localPosition, v => t.localPosition = v, 2, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => Tweener.Create(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Axis(t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);
        /// <summary>Turns each Euler angle the shorter way round.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Create(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, (a, b, f) =>
                a + new Vector3(Mathf.Repeat(b.x - a.x + 180f, 360f) - 180f, Mathf.Repeat(b.y - a.y + 180f, 360f) - 180f, Mathf.Repeat(b.z - a.z + 180f, 360f) - 180f) * f);
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            t.DOShakePosition(duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// The snapping argument is ignored in this stub, whereas DOTween rounds each shaken value
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Tweener.Shake(t, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, randomness, fadeOut);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) => Axis(t, () => t.anchoredPosition, v => t.anchoredPosition = v, 0, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) => Axis(t, () => t.anchoredPosition, v => t.anchoredPosition = v, 1, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) => Tweener.Create(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Tweener.Create(r, () => r.color.a, a => r.color = Alpha(r.color, a), endValue, duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => Tweener.Create(r, () => r.color, c => r.color = c, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Tweener.Create(g, () => g.color.a, a => g.color = Alpha(g.color, a), endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => Tweener.Create(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => Tweener.Create(i, () => i.fillAmount, v => i.fillAmount = v, endValue, duration);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Tweener.Create(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) => Tweener.Create(c, () => c.orthographicSize, v => c.orthographicSize = v, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOPause(this Component target) => DOTween.ForTarget(target, t => t.Pause());
        public static int DOPlay(this Component target) => DOTween.ForTarget(target, t => t.Play());

        /// <summary>Tweens one axis of a vector; the other axes keep whatever they hold each frame.</summary>
        static Tweener Axis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration) =>
            Tweener.Create(target, () => get()[axis], x => { var v = get(); v[axis] = x; set(v); }, endValue, duration);
        static Color Alpha(Color c, float a) { c.a = a; return c; }
    }
}
