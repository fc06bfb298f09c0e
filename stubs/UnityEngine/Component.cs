// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke); not Unity's code.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transformComponent;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public override string name
        {
            get => go != null ? go.name : base.name;
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public bool CompareTag(string tag) => go.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour b)
                    Engine.Reconcile(b);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enabledState;

        /// <summary>
        /// Stored only; the frame loop here never sends OnGUI, unlike Unity.
        /// </summary>
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, r => r.methodName == methodName);

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, r => r.root == routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, r => r == routine?.routine);

        public void StopAllCoroutines() => Coroutines.Stop(this, r => true);

        public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Coroutines.Invoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Coroutines.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);

        public bool IsInvoking(string methodName) => Coroutines.IsInvoking(this, methodName);

        public bool IsInvoking() => Coroutines.IsInvoking(this, null);
    }
}
