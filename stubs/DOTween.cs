// Stand-in for the DOTween tweening library: moves a RectTransform's anchoredPosition linearly,
// frame by frame, and runs the OnComplete callback when it arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal RectTransform target;
        internal Vector2 from, to;
        internal float duration, elapsed;
        internal Action complete;

        public Tweener OnComplete(Action action)
        {
            complete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly List<Tweener> running = new List<Tweener>();

        static ShortcutExtensions() { Host.Updated += Tick; }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            var tween = new Tweener { target = target, from = target.anchoredPosition, to = endValue, duration = duration };
            running.Add(tween);
            return tween;
        }

        static void Tick()
        {
            foreach (var tween in running.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0 ? 1 : Mathf.Clamp01(tween.elapsed / tween.duration);
                tween.target.anchoredPosition = tween.from + (tween.to - tween.from) * t;
                if (t < 1) continue;
                running.Remove(tween);
                tween.complete?.Invoke();
            }
        }
    }
}
