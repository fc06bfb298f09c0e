// Stand-in for DG.Tweening (DOTween): shortcut, settings and control extension methods; not DOTween's code.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        /// <summary>
        /// DOMove here takes no snapping argument, unlike DOTween's DOMove, which has an optional
        /// one.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null)
                s.Add(t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.end += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback);
            return s;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
                return;
            if (complete && !t.done)
            {
                t.Render(t.Duration);
                t.done = true;
                if (!t.killed)
                    DOTween.Invoke(t.onComplete);
            }
            t.killed = true;
        }

        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static bool IsPlaying(this Tween t) => t.IsActive() && !t.done;
    }
}
