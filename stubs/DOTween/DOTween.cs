// Stands in for DOTween (DG.Tweening): the static entry points and the hidden host that ticks every tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>True while a live tween has this object as its target.</summary>
        public static bool IsTweening(object target) => TweenHost.Live(target).Count > 0;
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => TweenHost.Add(new Tween(null, delay, ignoreTimeScale, null, null).OnComplete(callback));
    }

    /// <summary>Ticks all tweens; made again once its object is destroyed (tweens of a dropped world go with it).</summary>
    class TweenHost : MonoBehaviour
    {
        static TweenHost current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (current == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<TweenHost>();
            }
            current.tweens.Add(tween);
            return tween;
        }

        internal static List<Tween> Live(object target)
        {
            if (current == null || target == null)
                return new List<Tween>();
            return current.tweens.FindAll(t => t.alive && ReferenceEquals(t.target, target));
        }

        void Update()
        {
            // Tweens made by callbacks during this pass start on the next frame.
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.alive)
                    continue;
                if (tween.target is UnityEngine.Object o && o == null)
                {
                    tween.alive = false;
                    continue;
                }
                try
                {
                    tween.Tick(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    tween.alive = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.alive);
        }
    }
}
