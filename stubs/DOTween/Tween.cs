// Stand-in for DOTween (DG.Tweening): tweens that move their values each frame of the stand-in loop, in
// scaled or unscaled time, driven by a hidden DontDestroyOnLoad object made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only eight easings exist in this stub, while DOTween offers many more, such as the Sine,
    /// Expo, Elastic and Bounce families in all their In, Out and InOut forms.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutCubic, InOutQuart, OutSine, OutBack }
    /// <summary>
    /// This stub has no Incremental loop type, which DOTween offers besides Restart and Yoyo.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal readonly object target;
        internal readonly float duration;
        internal readonly int born = Time.frameCount;
        internal float delay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;     // DOTween's default
        internal AnimationCurve curve;
        internal bool unscaled, playing = true, started, active = true;
        internal TweenCallback onComplete, onUpdate;
        internal Action startup, from;
        internal Action<float> apply;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenDriver.Add(this);
        }

        /// <summary>Time into the tween after its delay, loops included.</summary>
        public float fullPosition { get => Mathf.Max(0f, position - delay); set { position = delay + value; Goto(value); } }

        public void Kill(bool complete = false)
        {
            if (active && complete && loops >= 0) Goto(duration * loops);
            active = false;
        }

        public CustomYieldInstruction WaitForCompletion() => new WaitUntil(() => !active);

        internal void Advance(float dt)
        {
            if (target is UnityEngine.Object o && o == null) active = false;
            else if (playing && (position += dt) >= delay) Goto(position - delay);
        }

        void Goto(float time)
        {
            if (!started) { started = true; startup(); }
            bool done = loops >= 0 && time >= duration * loops - 1e-4f;    // summed frame times fall a hair short
            int loop = done ? loops - 1 : duration > 0 ? (int)(time / duration) : 0;
            float f = done || duration <= 0 ? 1f : time / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            apply(curve != null ? curve.Evaluate(f) : Eased(ease, f));
            onUpdate?.Invoke();
            if (!done) return;
            active = false;
            onComplete?.Invoke();
        }

        static float Eased(Ease ease, float t) => ease switch
        {
            Ease.InQuad => t * t,
            Ease.OutQuad => t * (2 - t),
            Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
            Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
            Ease.InOutQuart => t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (1 - t) * (1 - t) * (1 - t) * (1 - t),
            Ease.OutSine => Mathf.Sin(t * Mathf.PI / 2),
            Ease.OutBack => 1 + 2.70158f * (t - 1) * (t - 1) * (t - 1) + 1.70158f * (t - 1) * (t - 1),
            _ => t
        };
    }

    /// <summary>A tween of one value between the value it finds when it starts and an end value.</summary>
    public sealed class Tweener : Tween
    {
        Tweener(object target, float duration) : base(target, duration) { }

        internal static Tweener Create<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var t = new Tweener(target, duration);
            T start = default;
            t.startup = () => start = get();
            t.apply = f => set(lerp(start, end, f));
            t.from = () => { var now = get(); set(end); end = now; };
            return t;
        }
        internal static Tweener Create(object target, Func<float> get, Action<float> set, float end, float duration) =>
            Create(target, get, set, end, duration, (a, b, f) => a * (1 - f) + b * f);
        internal static Tweener Create(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Create(target, get, set, end, duration, (a, b, f) => a * (1 - f) + b * f);
        internal static Tweener Create(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            Create(target, get, set, end, duration, (a, b, f) => a * (1 - f) + b * f);

        /// <summary>A bounded random shake around the start value, one swing per vibrato step, back at the start at the end.</summary>
        internal static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Mathf.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                var swing = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), UnityEngine.Random.Range(-1f, 1f));
                points[i] = Vector3.Scale(swing, strength) * (fadeOut ? 1f - (float)i / n : 1f);
            }
            return Create(target, get, set, Vector3.zero, duration, (start, _, f) =>
            {
                float p = Mathf.Clamp01(f) * n;
                int i = Mathf.Min((int)p, n - 1);
                return start + Vector3.LerpUnclamped(points[i], points[i + 1], p - i);
            });
        }
    }

    /// <summary>Advances every live tween once a frame (the tweens born this frame wait for the next).</summary>
    sealed class TweenDriver : MonoBehaviour
    {
        static TweenDriver current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static IEnumerable<Tween> Live => current != null ? current.tweens.FindAll(t => t.active) : new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (current == null) current = new GameObject("[DOTween]").AddComponent<TweenDriver>();
            current.tweens.Add(tween);
        }

        void Awake() => DontDestroyOnLoad(gameObject);

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.born < Time.frameCount)
                    try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                    catch (Exception e) { t.active = false; Engine.Report(e); }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore { }
