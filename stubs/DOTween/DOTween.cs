// Stand-in for DOTween (DG.Tweening): tweens advanced once a frame (Host.Engine.LateTick, scaled time), default ease OutQuad
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool relative, started, active = true;
        internal TweenCallback onComplete, onStepComplete;

        protected abstract void Begin();
        protected abstract void Apply(float t);

        void Evaluate(float t)
        {
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1f - t;
            Apply(1f - (1f - t) * (1f - t));
        }

        internal void Step(float dt)
        {
            if (target == null) { active = false; return; }
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            while (active && elapsed >= duration)
            {
                Evaluate(1f);
                completedLoops++;
                elapsed -= duration;
                if ((loops >= 0 && completedLoops >= loops) || duration <= 0f) { Complete(); return; }
                if (onStepComplete != null) onStepComplete();
            }
            if (active) Evaluate(elapsed / duration);
        }

        // Kill(complete): a finite tween first jumps to its end and calls back; an endless one is only killed
        internal void Kill(bool complete)
        {
            if (complete && active && loops >= 0) { if (!started) { started = true; Begin(); } completedLoops = loops - 1; Evaluate(1f); Complete(); }
            active = false;
        }

        void Complete()
        {
            active = false;
            if (onStepComplete != null) onStepComplete();
            if (onComplete != null) onComplete();
        }
    }

    public abstract class Tweener : Tween { }

    sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        T from, to;

        internal TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; this.get = get; this.set = set; this.endValue = endValue; this.duration = duration; this.lerp = lerp; this.add = add;
            TweenRunner.Add(this);
        }

        protected override void Begin() { from = get(); to = relative && add != null ? add(from, endValue) : endValue; }
        protected override void Apply(float t) { set(lerp(from, to, t)); }
    }

    static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            // In this stub, tweens advance on LateTick, whereas DOTween's default update type
            // advances them in Update.
            UnityEngine.Host.Engine.LateTick -= Tick;
            UnityEngine.Host.Engine.LateTick += Tick;
            tweens.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray()) if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); killed++; }
            return killed;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray()) if (t.active) t.Step(dt);
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Kill(complete); }
    }

    public static class ShortcutExtensions
    {
        static float F(float a, float b, float t) { return a + (b - a) * t; }
        static Vector2 V2(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        static float Add(float a, float b) { return a + b; }

        public static int DOKill(this Component target, bool complete = false) { return TweenRunner.Kill(target, complete); }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, F, Add);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, F, Add);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, F, Add);
        }

        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return new TweenerCore<string>(target, () => target.text, v => target.text = v, endValue, duration,
                (a, b, t) => b.Substring(0, Mathf.RoundToInt(b.Length * t)), null);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, V2, (a, b) => a + b);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, F, Add);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localScale.y,
                v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration, F, Add);
        }

        // Shakes the scale by punch, vibrato half-waves decaying to the start scale; elasticity scales the swing past it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration, (a, b, t) =>
            {
                float s = Mathf.Sin(t * Mathf.PI * vibrato) * (1f - t);
                return a + punch * (s < 0f ? s * elasticity : s);
            }, null);
        }
    }
}
