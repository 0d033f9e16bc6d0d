// Stands in for DOTween's shortcut extensions (DG.Tweening): tweens on transforms and UI graphics.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Stops the target's tweens without completing them; returns how many were stopped.</summary>
        public static int DOKill(this Component target)
        {
            var live = TweenHost.Live(target);
            live.ForEach(t => t.alive = false);
            return live.Count;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Run(target, duration, () => from = target.position,
                p => target.position = Vector3.Lerp(from, endValue, p));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default;
            var to = new Vector3(endValue, endValue, endValue);
            return Run(target, duration, () => from = target.localScale,
                p => target.localScale = Vector3.Lerp(from, to, p));
        }

        /// <summary>Moves to endValue while hopping numJumps times, each hop jumpPower high.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            // This builds a single Tweener, whereas DOTween's own DOJump returns a Sequence.
            return Run(target, duration, () => from = target.position, p =>
            {
                float hop = p * Math.Max(numJumps, 1) % 1f;
                Vector3 pos = Vector3.Lerp(from, endValue, p);
                pos.y += jumpPower * 4f * hop * (1f - hop);
                target.position = pos;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default;
            return Run(target, duration, () => from = target.color,
                p => target.color = Color.Lerp(from, endValue, p));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.color.a, p =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * p;
                target.color = c;
            });
        }

        /// <summary>Runs the colour through the gradient.</summary>
        public static Tweener DOGradientColor(this Image target, Gradient gradient, float duration)
            => Run(target, duration, null, p => target.color = gradient.Evaluate(p));

        static Tweener Run(Component target, float duration, Action capture, Action<float> apply)
            => TweenHost.Add(new Tweener(target, duration, capture, apply));
    }
}
