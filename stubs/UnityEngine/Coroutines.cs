// Stand-in for Unity's coroutine scheduler, yield instructions and Invoke timers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Such a wait resumes after LateUpdate of the same frame, because nothing renders here; Unity
    /// resumes it after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Coroutines.Routine routine;
        internal Coroutine(Coroutines.Routine routine) { this.routine = routine; }
    }

    internal static class Coroutines
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Routine, Operation }

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public string methodName;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait wait;
            public double until;
            public int frame;
            public Routine waitingFor;
            public AsyncOperation operation;
            public bool finished;
        }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public int frame;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();

        internal static void Reset()
        {
            routines.Clear();
            invocations.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator enumerator, string methodName)
        {
            if (enumerator == null)
                return null;
            var r = new Routine { owner = owner, methodName = methodName, root = enumerator };
            r.stack.Push(enumerator);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            routines.Add(r);
            Advance(r);
            return new Coroutine(r);
        }

        static void Advance(Routine r)
        {
            while (!r.finished)
            {
                var top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    r.finished = true;
                    return;
                }
                if (r.finished)
                    return;
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                        r.finished = true;
                    continue;
                }
                r.frame = Time.frameCount;
                switch (top.Current)
                {
                    case null:
                        r.wait = Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        r.wait = Wait.Seconds;
                        r.until = Time.timeAsDouble + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        r.wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        r.wait = Wait.FixedUpdate;
                        return;
                    case Coroutine c:
                        r.wait = Wait.Routine;
                        r.waitingFor = c.routine;
                        return;
                    case AsyncOperation op:
                        r.wait = Wait.Operation;
                        r.operation = op;
                        return;
                    case IEnumerator nested:
                        r.stack.Push(nested);
                        continue;
                    default:
                        r.wait = Wait.Frame;
                        return;
                }
            }
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case Wait.Frame: return Time.frameCount > r.frame;
                case Wait.Seconds: return Time.frameCount > r.frame && Time.timeAsDouble >= r.until - 1e-6;
                case Wait.Routine: return r.waitingFor == null || r.waitingFor.finished;
                case Wait.Operation: return r.operation == null || r.operation.isDone;
                default: return false;
            }
        }

        static bool Alive(Routine r) => !r.finished && r.owner != null;

        // Resumes the coroutines waiting for the given phase.
        internal static void Run(Wait phase)
        {
            foreach (var r in routines.ToArray())
            {
                if (!Alive(r))
                {
                    r.finished = true;
                    continue;
                }
                bool due = phase == Wait.Frame
                    ? r.wait != Wait.EndOfFrame && r.wait != Wait.FixedUpdate && Ready(r)
                    : r.wait == phase;
                if (due)
                    Advance(r);
            }
            routines.RemoveAll(r => r.finished);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Routine> match)
        {
            foreach (var r in routines)
                if (r.owner == (object)owner && match(r))
                    r.finished = true;
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, r => true);

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation
            {
                owner = owner, method = method, due = Time.timeAsDouble + time, repeat = repeat, frame = Time.frameCount
            });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invocations.Exists(i => i.owner == (object)owner && (method == null || i.method == method));

        internal static void RunInvokes()
        {
            foreach (var i in invocations.ToArray())
            {
                if (!invocations.Contains(i))
                    continue;
                if (i.owner == null)
                {
                    invocations.Remove(i);
                    continue;
                }
                if (Time.frameCount <= i.frame || Time.timeAsDouble < i.due - 1e-6)
                    continue;
                if (i.repeat > 0)
                {
                    i.due += i.repeat;
                    i.frame = Time.frameCount;
                }
                else
                    invocations.Remove(i);
                var m = Engine.FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Engine.Call(i.owner, m, null);
            }
        }
    }
}
