// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (copyable) listeners; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        // A persistent listener is what a scene or prefab file stores: a target object, a method name and an
        // optional fixed argument. Instantiate points the target at the copy.
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        internal List<PersistentCall> persistent = new List<PersistentCall>();

        public int GetPersistentEventCount() => persistent.Count;

        public string GetPersistentMethodName(int index) => persistent[index].method;

        public Object GetPersistentTarget(int index) => persistent[index].target;

        // Host-side: wires a persistent listener, as the editor does when a scene is authored.
        public void AddPersistentListener(Object target, string method) =>
            persistent.Add(new PersistentCall { target = target, method = method });

        public void AddPersistentListener(Object target, string method, object argument) =>
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = true });

        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = map(p.target), method = p.method, argument = p.argument, hasArgument = p.hasArgument
                });
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null)
                    continue;
                object[] args = p.hasArgument ? new[] { p.argument } : dynamicArgs;
                var m = Find(p.target.GetType(), p.method, args.Length);
                if (m == null && args.Length > 0 && (m = Find(p.target.GetType(), p.method, 0)) != null)
                    args = new object[0];
                if (m == null)
                {
                    Debug.LogError("No method " + p.method + " on " + p.target);
                    continue;
                }
                try
                {
                    m.Invoke(p.target, args.Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        /// <summary>
        /// Matches by name and parameter count only, so a method with the right count but other
        /// parameter types can be picked; Unity's persistent binding also checks the parameter
        /// types.
        /// </summary>
        static MethodInfo Find(System.Type type, string name, int count)
        {
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (m.Name == name && m.GetParameters().Length == count)
                    return m;
            return null;
        }

        public void RemoveAllListeners() => RemoveRuntime();

        internal abstract void RemoveRuntime();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void RemoveListener(UnityAction call) => calls -= call;

        internal override void RemoveRuntime() => calls = null;

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void RemoveListener(UnityAction<T0> call) => calls -= call;

        internal override void RemoveRuntime() => calls = null;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            calls?.Invoke(arg0);
        }
    }
}
