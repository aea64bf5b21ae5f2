// Stand-in for the DOTween tween library (DG.Tweening): tweens, sequences, loops and their settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only Restart and Yoyo exist here; DOTween also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween's FastBeyond360 and WorldAxisAdd modes are absent here.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, elapsed, pos;
        internal int loops = 1, curLoop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, started, completed, killed, nested, playing = true;
        internal TweenCallback onComplete, onUpdate;

        internal abstract float Duration { get; }
        internal abstract void Startup();
        // Puts the tween at position p (0..Duration) within one loop.
        internal abstract void Render(float p, bool callbacks);

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        internal float FullDuration => delay + Duration * (loops < 1 ? 1 : loops);

        // Moves the tween to time t since it was created (delay included).
        internal void Goto(float t, bool callbacks)
        {
            if (t < delay)
            {
                if (started) { curLoop = 0; completed = false; Render(0, false); }
                return;
            }
            if (!started) { started = true; Startup(); }
            float local = t - delay, d = Duration;
            int n = loops < 1 ? 1 : loops, loop = 0;
            bool done = d <= 0 || (loops >= 0 && local >= d * n);
            bool yoyo = loopType == LoopType.Yoyo;
            float p = 0;
            if (d > 0 && done) { loop = n - 1; p = yoyo && loop % 2 == 1 ? 0 : d; }
            else if (d > 0) { loop = (int)(local / d); p = local - loop * d; if (yoyo && loop % 2 == 1) p = d - p; }
            for (; curLoop < loop; curLoop++)
            {
                Render(yoyo && curLoop % 2 == 1 ? 0 : d, callbacks);
                if (!yoyo) Render(0, false);
            }
            if (loop < curLoop) curLoop = loop;
            Render(p, callbacks);
            if (callbacks) onUpdate?.Invoke();
            if (!done) completed = false;
            else if (!completed) { completed = true; if (callbacks) onComplete?.Invoke(); }
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            Goto(elapsed, true);
            // Completion always kills the tween here. DOTween's SetAutoKill(false), which keeps a
            // finished tween, is absent.
            if (completed) Kill();
        }

        public void Kill()
        {
            if (killed) return;
            killed = true;
            // This Kill takes no complete argument, while DOTween's Kill(complete) can first jump
            // the tween to its end.
            DOTween.tweens.Remove(this);
        }

        public void Play() { playing = true; }

        /// <summary>
        /// Pause is internal here, but public in DOTween.
        /// </summary>
        internal void Pause() { playing = false; }

        /// <summary>
        /// DOTween returns a YieldInstruction here, while this stub returns a
        /// CustomYieldInstruction. It stops waiting once the tween is killed or complete.
        /// </summary>
        public CustomYieldInstruction WaitForCompletion() { return new WaitTween(this); }

        class WaitTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitTween(Tween t) { this.t = t; }
            public override bool keepWaiting => !t.killed && !t.completed;
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        class Item { public float start; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        float tail;

        internal Sequence() { ease = Ease.Linear; }

        internal override float Duration
        {
            get
            {
                float d = tail;
                foreach (var i in items) d = Math.Max(d, i.start + (i.tween != null ? i.tween.FullDuration : 0));
                return d;
            }
        }

        internal override bool TargetGone => base.TargetGone || items.Exists(i => i.tween != null && i.tween.TargetGone);

        internal override void Startup() { }

        Sequence Add(float start, Tween tween, TweenCallback callback)
        {
            if (tween != null) { DOTween.tweens.Remove(tween); tween.nested = true; }
            int at = items.FindLastIndex(i => i.start <= start) + 1;
            items.Insert(at, new Item { start = start, tween = tween, callback = callback });
            return this;
        }

        public Sequence Append(Tween t) { return Add(Duration, t, null); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t, null); }
        public Sequence AppendCallback(TweenCallback callback) { return Add(Duration, null, callback); }
        public Sequence AppendInterval(float interval) { tail = Duration + interval; return this; }

        internal override void Render(float p, bool callbacks)
        {
            float d = Duration;
            float from = d > 0 ? d * Easing.Evaluate(ease, pos / d) : pos;
            float to = d > 0 ? d * Easing.Evaluate(ease, p / d) : p;
            pos = p;
            if (to >= from)
            {
                foreach (var i in items.ToArray())
                {
                    if (i.start > to) break;
                    if (i.tween != null) { if (i.start + i.tween.FullDuration >= from) i.tween.Goto(to - i.start, callbacks); }
                    else if (callbacks && (from < i.start || from == 0 && i.start == 0)) i.callback?.Invoke();
                }
            }
            else
            {
                for (int k = items.Count - 1; k >= 0; k--)
                {
                    var i = items[k];
                    if (i.tween != null && i.start <= from && i.start + i.tween.FullDuration >= to) i.tween.Goto(to - i.start, callbacks);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            // Tweens advance on the host's Player update event, not on a DOTween scene component,
            // and DOTween.Init and its settings are absent.
            Player.AfterUpdate += Update;
            Player.OnReset += () => { foreach (var t in tweens.ToArray()) t.Kill(); };
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !t.playing) continue;
                if (t.TargetGone) { t.Kill(); continue; }
                try { t.Advance(Time.deltaTime); }
                catch (Exception e) { Player.Report(e); t.Kill(); }
            }
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>
        /// Only the Vector2 and Rect overloads of To exist here. DOTween has them for many more
        /// value types, such as float, Vector3 and Color.
        /// </summary>
        public static Core.TweenerCore<Vector2> To(Core.DOGetter<Vector2> getter, Core.DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, ShortcutExtensions.LerpV2, ShortcutExtensions.AddV2);
        }

        public static Core.TweenerCore<Rect> To(Core.DOGetter<Rect> getter, Core.DOSetter<Rect> setter, Rect endValue, float duration)
        {
            return To(getter, setter, endValue, duration,
                (a, b, t) => new Rect(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.width + (b.width - a.width) * t, a.height + (b.height - a.height) * t),
                (a, b) => new Rect(a.x + b.x, a.y + b.y, a.width + b.width, a.height + b.height));
        }

        internal static Core.TweenerCore<T> To<T>(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, object target = null)
        {
            return Add(new Core.TweenerCore<T>(getter, setter, endValue, duration, lerp, add) { target = target });
        }

        // Kills the running tweens whose id or target is targetOrId.
        public static void Kill(object targetOrId)
        {
            foreach (var t in tweens.ToArray())
                if (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)) t.Kill();
        }

        // Whether a running tween has targetOrId as its id or target.
        public static bool IsTweening(object targetOrId)
        {
            return tweens.Exists(t => !t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)));
        }

        public static void KillAll()
        {
            foreach (var t in tweens.ToArray()) t.Kill();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly float duration;
        T startValue, endValue;
        // Turns the asked end value into the one to reach from the start value (shortest rotation).
        internal Func<T, T, T> resolveEnd;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp; this.add = add;
        }

        internal override float Duration => duration;

        internal override void Startup()
        {
            startValue = getter();
            if (isRelative) endValue = add(startValue, endValue);
            else if (resolveEnd != null) endValue = resolveEnd(startValue, endValue);
        }

        internal override void Render(float p, bool callbacks)
        {
            pos = p;
            setter(lerp(startValue, endValue, Easing.Evaluate(ease, duration > 0 ? p / duration : 1)));
        }
    }
}
