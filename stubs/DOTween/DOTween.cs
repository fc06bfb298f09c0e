// Stand-in for DG.Tweening (DOTween): sequences and tweens advanced by the engine's frames; not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// This stub's Ease has far fewer values than DOTween's, with no quart, quint, expo, circ,
    /// elastic, bounce or flash eases, so InBack and the values after it carry other numbers than
    /// in DOTween.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public static class DOTween
    {
        static readonly List<Tween> playing = new List<Tween>();

        static DOTween() => EngineHost.OnReset(Clear);

        static void Clear()
        {
            foreach (var t in playing)
                t.killed = true;
            playing.Clear();
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener(null, duration, () => start = getter(), e => setter(start + (endValue - start) * e)));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Add(new Tweener(null, duration, () => start = getter(),
                e => setter(Mathf.RoundToInt(start + (endValue - start) * e))));
        }

        internal static Tweener Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            var start = Vector3.zero;
            return Add(new Tweener(target, duration, () => start = get(), e => set(start + (end - start) * e)));
        }

        static T Add<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Invoke(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Tweens created before this call (not those created during it) advance; nested ones are left to their sequence.
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in playing.ToArray())
                if (!t.killed && t.parent == null && t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime) >= 0)
                    t.killed = true;
            playing.RemoveAll(t => t.killed || t.parent != null);
        }

        internal static float Evaluate(Ease ease, float x)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
            float y = x - 1f, z = 2f * x - 2f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - Mathf.Cos(x * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(x * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - z * z / 2f;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f + y * y * y;
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f + z * z * z / 2f;
                case Ease.InBack: return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack: return 1f + c3 * y * y * y + c1 * y * y;
                case Ease.InOutBack:
                    return x < 0.5f ? 4f * x * x * ((c2 + 1f) * 2f * x - c2) / 2f : (z * z * ((c2 + 1f) * z + c2) + 2f) / 2f;
                default: return 1f - y * y;
            }
        }
    }
}
