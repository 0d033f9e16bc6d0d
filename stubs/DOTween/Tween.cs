// Stands in for DOTween (DG.Tweening): the tween objects, their callbacks and easing curves.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InExpo,
        OutExpo
    }

    /// <summary>
    /// Runs for its duration on the tween host, then calls OnComplete once. On its first frame it reads
    /// the start value (capture); each frame it writes the value at the eased progress (apply).
    /// </summary>
    public class Tween
    {
        internal readonly object target;
        internal readonly bool ignoreTimeScale;
        internal bool alive = true;
        readonly float duration;
        readonly Action capture;
        readonly Action<float> apply;
        Ease ease = Ease.OutQuad;
        float elapsed;
        bool started;
        TweenCallback onComplete;

        internal Tween(object target, float duration, bool ignoreTimeScale, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.ignoreTimeScale = ignoreTimeScale;
            this.capture = capture;
            this.apply = apply;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal void Tick(float deltaTime)
        {
            if (!started)
            {
                started = true;
                capture?.Invoke();
            }
            elapsed += deltaTime;
            float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
            apply?.Invoke(Evaluate(ease, t));
            if (t >= 1f)
            {
                alive = false;
                onComplete?.Invoke();
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                default: return t;
            }
        }
    }

    /// <summary>A tween that moves one value of its target.</summary>
    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action capture, Action<float> apply)
            : base(target, duration, false, capture, apply)
        {
        }
    }
}
