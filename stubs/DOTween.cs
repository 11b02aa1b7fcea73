// Small working replacement for DOTween (DG.Tweening): local moves in scaled game time, run by Engine.Step.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal bool snapping, started;
        TweenCallback onStart, onComplete;

        public Tween OnStart(TweenCallback action) { onStart = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.started)
                {
                    t.started = true;
                    t.from = t.target.localPosition;
                    if (t.onStart != null) t.onStart();
                }
                t.elapsed += deltaTime;
                // Progress here is linear in elapsed time, unlike DOTween, whose default ease is
                // OutQuad.
                float k = t.duration > 0 ? Mathf.Min(1, t.elapsed / t.duration) : 1;
                Vector3 p = t.from + (t.to - t.from) * k;
                if (t.snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
                t.target.localPosition = p;
                if (k < 1) continue;
                running.Remove(t);
                if (t.onComplete != null) t.onComplete();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = new Tween { target = target, to = endValue, duration = duration, snapping = snapping };
            Tween.running.Add(t);
            return t;
        }
    }
}
