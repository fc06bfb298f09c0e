// Stand-in for DG.Tweening (DOTween): Tween, Tweener and Sequence on one timeline each; not DOTween's code.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;
        internal bool killed, done, unscaled;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, loopsDone;
        internal float pos, elapsed;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }
        internal float FullDuration => Duration * Math.Max(loops, 1);
        internal abstract void Render(float time);

        // Back to the start of a loop: a tweener re-renders from its captured start value, a sequence from its first item.
        internal virtual void Restart()
        {
        }

        internal void Reset()
        {
            pos = elapsed = 0;
            loopsDone = 0;
            done = false;
            Restart();
        }

        // Advances by dt (Restart loops); returns the time left over once the tween completes, else -1.
        internal float Advance(float dt)
        {
            elapsed += dt;
            pos += dt;
            while (!killed)
            {
                float d = Duration;
                if (pos < d - Epsilon)
                {
                    Render(pos);
                    return -1;
                }
                Render(d);
                float left = Math.Max(0, pos - d);
                if (killed)
                    break;
                if (loops >= 0 && ++loopsDone >= loops)
                {
                    done = true;
                    DOTween.Invoke(onComplete);
                    return left;
                }
                pos = left;
                Restart();
                if (d <= 0)
                    return -1;
            }
            return -1;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;
        bool captured;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override float Duration => duration;

        internal override void Render(float time)
        {
            // Safe mode: a destroyed target silently kills the tween and the sequence holding it.
            if (!ReferenceEquals(target, null) && target == null)
            {
                for (Tween t = this; t != null; t = t.parent)
                    t.killed = true;
                return;
            }
            if (!captured)
            {
                captured = true;
                startup();
            }
            apply(DOTween.Evaluate(ease, duration > 0 ? Math.Min(time / duration, 1f) : 1f));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal float end;
        int cursor;

        /// <summary>
        /// A sequence's ease is never read in this stub: Render places its items on the raw elapsed
        /// time. In DOTween, by contrast, an ease set on a sequence reshapes the timing of its
        /// whole timeline.
        /// </summary>
        internal Sequence() => ease = Ease.Linear;

        internal override float Duration => end;

        internal void Add(Tween tween, TweenCallback callback)
        {
            items.Add((end, tween, callback));
            if (tween == null)
                return;
            tween.parent = this;
            tween.loops = Math.Max(tween.loops, 1);
            end += tween.FullDuration;
        }

        // Runs the items in order up to time: callbacks fire once passed, tweens start when reached.
        internal override void Render(float time)
        {
            while (cursor < items.Count && !killed)
            {
                var (at, tween, callback) = items[cursor];
                if (at > time)
                    return;
                if (tween == null)
                    DOTween.Invoke(callback);
                else if (!tween.killed && !tween.done && tween.Advance(time - at - tween.elapsed) < 0 && time < end)
                    return;
                cursor++;
            }
        }

        internal override void Restart()
        {
            cursor = 0;
            foreach (var item in items)
                item.tween?.Reset();
        }
    }
}
