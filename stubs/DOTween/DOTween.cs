// Replacement for the DOTween tween library (DG.Tweening), written from its callers: tweens of ints,
// floats and the shortcut properties, sequences, eases, loops, unscaled update and auto-kill.
// Tweens advance each frame from a component made on first use; a tween whose target was
// destroyed is killed. Play, Pause and Kill accept a null tween.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only these nine eases and two loop types. DOTween also has others, such as
    /// InOutQuad, the Elastic eases and LoopType.Incremental.
    /// </summary>
    public enum Ease { Linear, InSine, InQuad, OutQuad, InQuart, OutQuart, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, autoKill = true, playing = true, killed, started, inSequence;
        internal int createdFrame, currentLoop;
        internal Object target;
        internal TweenCallback onComplete, onUpdate;

        protected Tween() { createdFrame = Time.frameCount; TweenManager.Add(this); }

        internal float FullDuration => duration * Math.Max(loops, 1);
        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;

        internal abstract void Startup();
        internal abstract void Apply(float progress);
        internal virtual void LoopEnded() { }

        /// <summary>Moves to a time from the start; true once every loop has run.</summary>
        internal bool Goto(float position)
        {
            if (!started) { started = true; Startup(); }
            bool done = loops >= 0 && position >= FullDuration;
            if (done) position = FullDuration;
            int loop = duration <= 0 ? 0 : (int)(position / duration);
            float local = duration <= 0 ? 1 : position - loop * duration;
            if (done && duration > 0) { loop = Math.Max(loops, 1) - 1; local = duration; }
            for (; currentLoop < loop; currentLoop++) LoopEnded();
            float t = duration <= 0 ? 1 : local / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(Eases.Evaluate(ease, t));
            onUpdate?.Invoke();
            return done;
        }

        internal void Complete()
        {
            onComplete?.Invoke();
            if (autoKill) killed = true;
        }

        internal virtual void KillNested() => killed = true;
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup();
        internal override void Apply(float progress) => apply(progress);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float start; public Tween tween; public TweenCallback callback; public bool done; }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float start, Tween tween, TweenCallback callback)
        {
            if (tween == null && callback == null) { duration = Math.Max(duration, start); return; }
            if (tween != null)
            {
                tween.inSequence = true;
                duration = Math.Max(duration, start + tween.FullDuration);
            }
            else duration = Math.Max(duration, start);
            items.Add(new Item { start = start, tween = tween, callback = callback });
            items.Sort((a, b) => a.start.CompareTo(b.start));
        }

        internal float End => duration;
        internal float LastStart { get => lastStart; set => lastStart = value; }

        internal override void Startup() { }

        internal override void Apply(float progress)
        {
            float position = progress * duration;
            foreach (Item i in items.ToList())
            {
                if (i.done || position < i.start || killed) continue;
                if (i.callback != null) { i.done = true; i.callback(); continue; }
                if (i.tween.killed || i.tween.TargetGone) { i.done = true; continue; }
                if (i.tween.Goto(position - i.start)) { i.done = true; i.tween.onComplete?.Invoke(); }
            }
        }

        internal override void LoopEnded()
        {
            Apply(1f);
            foreach (Item i in items) i.done = false;
        }

        internal override void KillNested()
        {
            killed = true;
            foreach (Item i in items) i.tween?.KillNested();
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Updater updater;

        internal static void Add(Tween t)
        {
            if (updater == null) updater = new GameObject("[DOTween]").AddComponent<Updater>();
            tweens.Add(t);
        }

        internal static void Clear() => tweens.Clear();

        internal static void Update()
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.killed || t.inSequence || !t.playing || t.createdFrame == Time.frameCount) continue;
                if (t.TargetGone) { t.KillNested(); continue; }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.Goto(t.elapsed) && !t.killed) t.Complete();
            }
            tweens.RemoveAll(t => t.killed || t.inSequence);
        }

        sealed class Updater : MonoBehaviour
        {
            void Update() => TweenManager.Update();
            void OnDestroy() => Clear();
        }
    }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(null, duration, () => from = getter(), p => setter(from + (endValue - from) * p));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            return new Tweener(null, duration, () => from = getter(), p => setter((int)Math.Round(from + (endValue - from) * p)));
        }

        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        /// <summary>true: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.LastStart = s.End; s.Add(s.End, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastStart, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.End, null, callback); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Add(s.End + interval, null, null); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null && !t.killed) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) { t.Goto(t.FullDuration); t.onComplete?.Invoke(); }
            t.KillNested();
        }
    }
}
