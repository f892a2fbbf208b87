// Stand-in for DOTween (DG.Tweening): tweens and sequences with eases, loops, delays and callbacks, advanced by the frame loop after Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only five of DOTween's eases exist here, with DOTween's numbers. Any other value cast to
    /// Ease is eased as OutQuad by the default case in Eased.
    /// </summary>
    public enum Ease { Linear = 1, OutQuad = 6, InCubic = 8, OutCubic = 9, InExpo = 17 }
    /// <summary>
    /// Only Yoyo is named. The unnamed default 0 acts as DOTween's Restart, and there is no
    /// Incremental.
    /// </summary>
    public enum LoopType { Yoyo = 1 }
    /// <summary>
    /// Only LocalAxisAdd is named, with DOTween's value 3.
    /// </summary>
    public enum RotateMode { LocalAxisAdd = 3 }

    public abstract class Tween
    {
        internal float duration, delay, elapsedDelay, seqStart;
        internal double elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool active = true, playing = true, started, complete, unscaled;
        internal Sequence parent;
        internal object target;
        internal readonly int createdFrame = Time.frameCount;
        internal TweenCallback onStart, onUpdate, onComplete;

        protected Tween() { TweenManager.Add(this); }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal Tween Root => parent == null ? this : parent.Root;

        // A root tween: the delay runs first, then the time goes on the tween.
        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            elapsed += dt;
            Goto(elapsed);
        }

        // Puts the tween at a time after its start (loops included): starts it, applies the value, fires the callbacks.
        internal void Goto(double full)
        {
            if (target is Object o && o == null) { Root.Deactivate(); return; }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            bool done = full >= FullDuration - 1e-4;
            int loop = done ? Math.Max(loops, 1) - 1 : duration > 0 ? (int)(full / duration) : 0;
            float position = done ? duration : (float)(full - (double)loop * duration);
            Apply(loop, position);
            if (!active) return;
            onUpdate?.Invoke();
            if (done && !complete && active)
            {
                complete = true;
                playing = false;
                onComplete?.Invoke();
            }
        }

        // Back to the start of the first loop (a restarting sequence rewinds what it holds).
        internal void Rewind()
        {
            complete = false;
            if (started) Apply(0, 0);
        }

        internal void Deactivate()
        {
            active = playing = false;
            if (this is Sequence s) foreach (var c in s.children) c.Deactivate();
        }

        protected abstract void Startup();
        protected abstract void Apply(int loop, float position);
    }

    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;

        internal float Eased(int loop, float position)
        {
            float t = duration > 0 ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            if (curve != null) return curve.Evaluate(t * (curve.length == 0 ? 0 : curve[curve.length - 1].time));
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                default: return -t * (t - 2);
            }
        }
    }

    // One value from getter to end value; the start is read when the tween starts.
    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly T m_End;
        T m_Start;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter; m_Setter = setter; m_End = endValue; m_Lerp = lerp;
            this.duration = Math.Max(0f, duration);
        }

        protected override void Startup() => m_Start = m_Getter();
        protected override void Apply(int loop, float position) => m_Setter(m_Lerp(m_Start, m_End, Eased(loop, position)));
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        float m_LastInsert, m_LastPosition;
        int m_LastLoop;

        internal Sequence() { }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(m_LastInsert, t);
        public Sequence AppendInterval(float interval)
        {
            m_LastInsert = duration;
            duration += interval;
            return this;
        }
        // A nested tween's delay becomes part of its place in the sequence.
        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            t.seqStart = m_LastInsert = atPosition + t.delay;
            t.delay = 0;
            children.Add(t);
            duration = Math.Max(duration, t.seqStart + t.FullDuration);
            return this;
        }

        protected override void Startup() { }

        protected override void Apply(int loop, float position)
        {
            while (m_LastLoop < loop)
            {
                Run(m_LastPosition, duration);
                if (!active) return;
                for (int i = children.Count - 1; i >= 0; i--) children[i].Rewind();
                m_LastLoop++;
                m_LastPosition = 0;
            }
            Run(m_LastPosition, position);
            m_LastPosition = position;
        }

        // Moves every nested tween whose span meets (from, to] up to the time to.
        void Run(float from, float to)
        {
            foreach (var c in children.ToArray())
            {
                if (to < c.seqStart || c.seqStart + c.FullDuration < from) continue;
                c.Goto(Math.Min(to - c.seqStart, c.FullDuration));
                if (!active) return;
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(getter, setter, endValue, duration, Color.LerpUnclamped);

        // A virtual tween: a float from startValue to endValue handed to the setter.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(v); }, endValue, duration);
        }

        // Tweens only the alpha; the colour's other channels are read from the getter on each update.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
            => new ValueTweener<T>(getter, setter, endValue, duration, lerp);
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
            // Only DelayedCall can put a tween on unscaled time here, since this stub has no
            // SetUpdate.
            s.unscaled = ignoreTimeScale;
            return s;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// These overloads accept only a Tweener, whereas in DOTween a Sequence can take an ease
        /// too.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tweener { t.curve = animCurve; return t; }
        /// <summary>
        /// Loops can be changed here even after the tween has started, whereas DOTween ignores
        /// SetLoops on a started tween.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t.loopType);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // DOTween plays Yoyo loops on a Sequence, but this stub throws instead.
            if (t is Sequence && loopType == LoopType.Yoyo) throw new NotSupportedException("Yoyo loops of a Sequence are not in this stand-in");
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        internal static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    /// <summary>
    /// Only Kill, IsActive and IsPlaying exist here. DOTween's Pause, Play, Restart, Complete and
    /// similar controls are absent.
    /// </summary>
    public static class TweenExtensions
    {
        // A tween inside a sequence is killed with its sequence only.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete && t.loops >= 0) t.Goto(t.FullDuration);
            t.Deactivate();
        }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }

    // The tweens the frame loop advances: each frame after Update, on scaled time (unscaled for those that ask).
    static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        static TweenManager()
        {
            StandIn.Engine.AfterUpdate += Update;
            StandIn.Engine.ResetHandlers += () => { foreach (var t in s_Tweens) t.Deactivate(); s_Tweens.Clear(); };
        }

        internal static void Add(Tween t) => s_Tweens.Add(t);

        // A tween made during this frame starts counting from the next one.
        static void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount) continue;
                float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (dt > 0 && t.playing) t.Advance(dt);
                if (t.complete) t.Deactivate();
            }
            s_Tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }
}
