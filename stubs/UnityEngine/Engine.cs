// Stand-in for Unity's native side: object registry, lifecycle messages, Instantiate, destroys and the frame loop; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool inFrame;
        internal static bool silent;
        internal static bool composing;
        internal static int UpdateIndex = -1;
        static double fixedAccumulator;

        internal const BindingFlags AnyInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- registry -------------------------------------------------------------------------

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    yield return go;
        }

        /// <summary>
        /// Only GameObjects and components that sit on active, live GameObjects are found; Unity's
        /// FindObjectsOfType also returns loaded objects that are not attached to a GameObject,
        /// such as ScriptableObjects.
        /// </summary>
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        internal static void PlaceNewRoot(GameObject go)
        {
            if (composing)
                return;
            var scene = SceneManagement.SceneManager.SceneForNewObjects();
            go.rootScene = scene;
            scene.roots.Add(go);
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            var go = t.gameObject;
            var oldScene = t.root.gameObject.rootScene;
            if (t.parentTransform != null)
                t.parentTransform.children.Remove(t);
            else if (go.rootScene != null)
                go.rootScene.roots.Remove(go);
            t.parentTransform = parent;
            go.rootScene = null;
            if (parent != null)
                parent.children.Add(t);
            else if (oldScene != null)
            {
                go.rootScene = oldScene;
                oldScene.roots.Add(go);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object is skipped silently, where Unity warns that DontDestroyOnLoad only
            // works on root GameObjects.
            if (go == null || go.transform.parentTransform != null)
                return;
            go.rootScene?.roots.Remove(go);
            go.rootScene = SceneManagement.SceneManager.dontDestroyOnLoad;
            go.rootScene.roots.Add(go);
        }

        // ---- messages -------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(AnyInstance))
                {
                    if (m.Name != name)
                        continue;
                    int n = m.GetParameters().Length;
                    if (paramCount < 0 ? n <= 1 : n == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator e && m.ReturnType == typeof(IEnumerator) && !b.destroyed)
                    Coroutines.Start(b, e, m.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            if (silent)
                return;
            var m = FindMethod(b.GetType(), message, 0);
            if (m != null)
                Call(b, m, null);
        }

        // Sends a message with one argument to every script on the object, enabled or not, as Unity does for
        // physics messages.
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || !b.awoken)
                    continue;
                var m = FindMethod(b.GetType(), message, 1);
                if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    Call(b, m, new[] { arg });
                else if (m == null && (m = FindMethod(b.GetType(), message, 0)) != null)
                    Call(b, m, null);
            }
        }

        // ---- lifecycle ------------------------------------------------------------------------

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
                return go.transform;
            if (type.IsAbstract)
            {
                Debug.LogError("Cannot add component of abstract type " + type.Name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && go.GetComponent(t) == null)
                        AddComponent(go, t);
            if (type == typeof(RectTransform))
                return go.transform as RectTransform ?? ReplaceTransform(go);
            // DisallowMultipleComponent is not checked, so a second copy is added where Unity
            // refuses it.
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            if (c is MonoBehaviour b)
                Reconcile(b);
            return c;
        }

        static RectTransform ReplaceTransform(GameObject go)
        {
            var old = go.transform;
            var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt.go = go;
            rt.localPos = old.localPos;
            rt.localRot = old.localRot;
            rt.localScl = old.localScl;
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (var child in old.children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transformComponent = rt;
            old.destroyed = true;
            return rt;
        }

        internal static void Reconcile(MonoBehaviour b)
        {
            if (b.destroyed || b.go == null || b.go.destroyed)
                return;
            var go = b.go;
            if (!go.activeInHierarchy)
            {
                if (b.enabledState)
                {
                    b.enabledState = false;
                    Send(b, "OnDisable");
                }
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed || !go.activeInHierarchy)
                    return;
            }
            if (b.enabledFlag && !b.enabledState)
            {
                b.enabledState = true;
                if (!b.started)
                    pendingStart.Add(b);
                Send(b, "OnEnable");
            }
            else if (!b.enabledFlag && b.enabledState)
            {
                b.enabledState = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ReconcileTree(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    Reconcile(b);
                    if (!go.activeInHierarchy)
                        Coroutines.StopAll(b);
                }
            foreach (var child in go.transform.children.ToArray())
                ReconcileTree(child.gameObject);
        }

        internal static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.destroyed || b.started || !b.enabledState)
                        continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        // ---- destroy --------------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            if (t > 0)
                timedDestroys.Add((obj, Time.timeAsDouble + t));
            else if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go, true);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                        Teardown(b);
                    c.destroyed = true;
                    c.go?.components.Remove(c);
                    if (c is MonoBehaviour mb)
                        behaviours.Remove(mb);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Teardown(MonoBehaviour b)
        {
            if (b.enabledState)
            {
                b.enabledState = false;
                Send(b, "OnDisable");
            }
            if (b.awoken)
                Send(b, "OnDestroy");
            Coroutines.StopAll(b);
            Coroutines.CancelInvoke(b, null);
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                    Teardown(b);
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject, false);
            if (detach)
            {
                var t = go.transform;
                if (t.parentTransform != null)
                    t.parentTransform.children.Remove(t);
                else
                    go.rootScene?.roots.Remove(go);
            }
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                    behaviours.Remove(b);
            }
            objects.Remove(go);
        }

        internal static void FlushDestroys()
        {
            foreach (var (obj, due) in timedDestroys.ToArray())
                if (Time.timeAsDouble >= due - 1e-6)
                {
                    timedDestroys.Remove((obj, due));
                    destroyQueue.Add(obj);
                }
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch)
                    DestroyNow(o);
            }
        }

        // ---- instantiate ----------------------------------------------------------------------

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose,
            Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                // Because engine is passed as true, every field of a non-GameObject original that
                // is not readonly or NonSerialized is copied, private ones included; Unity copies
                // only the serialized fields.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            bool wasComposing = composing;
            composing = true;
            GameObject root;
            try
            {
                root = CloneStructure(srcGo, map);
            }
            finally
            {
                composing = wasComposing;
            }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, c.GetType(), map, IsEngineType(c.GetType()));
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            var src = srcGo.transform;
            if (hasPose)
            {
                if (parent != null)
                    Reparent(t, parent);
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null)
            {
                Reparent(t, parent);
                if (worldStays)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                }
            }
            else
            {
                t.localPos = src.position;
                t.localRot = src.rotation;
            }
            if (t.parentTransform == null && !composing)
            {
                var scene = SceneManagement.SceneManager.SceneForNewObjects();
                root.rootScene = scene;
                scene.roots.Add(root);
            }
            ReconcileTree(root);
            return (Object)map[original];
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            map[src] = go;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            if (!src.activeSelf)
                go.SetActive(false);
            var st = src.transform;
            Transform t = go.transform;
            if (st is RectTransform srt)
            {
                var rt = ReplaceTransform(go);
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                t = rt;
            }
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScl = st.localScl;
            map[st] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneStructure(child.gameObject, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, bool engine)
        {
            for (var t = type;
                 t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) &&
                 t != typeof(Behaviour) && t != typeof(MonoBehaviour);
                 t = t.BaseType)
            {
                bool engineLevel = engine || IsEngineType(t);
                foreach (var f in t.GetFields(AnyInstance))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
                        continue;
                    if (!engineLevel && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    var value = CloneValue(f.GetValue(src), map, engineLevel);
                    if (value != Skip)
                        f.SetValue(dst, value);
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null)
                return null;
            if (v is Object uo)
                return map.TryGetValue(uo, out var m) ? m : uo;
            var type = v.GetType();
            if (v is string || type.IsPrimitive || type.IsEnum)
                return v;
            if (v is Delegate)
                return Skip;
            if (v is Events.UnityEventBase ev)
                return ev.CloneWith(o => o != null && map.TryGetValue(o, out var mo) ? (Object)mo : o);
            if (map.TryGetValue(v, out var known))
                return known;
            if (type.IsArray)
            {
                var arr = (Array)v;
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CloneValue(arr.GetValue(i), map, engine);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)v;
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var e in list)
                {
                    var c = CloneValue(e, map, engine);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            if (type.IsValueType)
            {
                var boxed = RuntimeCopy(v);
                CopyFields(v, boxed, type, map, true);
                return boxed;
            }
            // map is checked before copying, so two fields that share one Serializable object
            // still share a single copy in the clone, and cycles survive; Unity's serializer
            // writes each reference as a separate copy.
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                CopyFields(v, copy, type, map, true);
                return copy;
            }
            // Fields at engine level keep any value it can't clone, such as a dictionary, by
            // reference, so the original and the copy share it; a user field of such a type keeps
            // the value its constructor set.
            return engine ? v : Skip;
        }

        static object RuntimeCopy(object boxedStruct)
        {
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(boxedStruct.GetType());
            foreach (var f in boxedStruct.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, f.GetValue(boxedStruct));
            return copy;
        }

        // ---- frame loop -----------------------------------------------------------------------

        static void ForEachBehaviour(string message, bool update)
        {
            var snapshot = behaviours.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                var b = snapshot[i];
                if (b.destroyed || !b.enabledState || !b.started)
                    continue;
                if (update)
                    UpdateIndex = i;
                Send(b, message);
            }
            if (update)
                UpdateIndex = int.MaxValue;
        }

        /// <summary>
        /// Unlike Unity's player loop, nothing renders and no OnGUI, animation or 3D physics step
        /// runs. A frame is pending Starts, fixed steps with 2D physics, Update, coroutines,
        /// Invokes, tweens, LateUpdate, end-of-frame coroutines and destroys.
        /// </summary>
        internal static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                UpdateIndex = -1;
                Time.BeginFrame(dt);
                RunPendingStarts();
                fixedAccumulator += dt * Time.timeScale;
                // The number of fixed steps per frame has no cap, so a long frame runs all of
                // them; a dt of 0.1 with a 0.02 step and timeScale 1 runs five. Unity stops at
                // Time.maximumDeltaTime.
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    Time.fixedTimeAsDouble += Time.fixedDeltaTime;
                    ForEachBehaviour("FixedUpdate", false);
                    Physics2D.Step(Time.fixedDeltaTime);
                    Coroutines.Run(Coroutines.Wait.FixedUpdate);
                    Time.inFixedTimeStep = false;
                    RunPendingStarts();
                }
                ForEachBehaviour("Update", true);
                Coroutines.Run(Coroutines.Wait.Frame);
                Coroutines.RunInvokes();
                DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
                ForEachBehaviour("LateUpdate", false);
                Coroutines.Run(Coroutines.Wait.EndOfFrame);
                FlushDestroys();
                SceneManagement.SceneManager.EndOfFrame();
                FlushDestroys();
            }
            finally
            {
                inFrame = false;
                UpdateIndex = -1;
            }
        }

        /// <summary>
        /// A host-side reset with no Unity counterpart. silent suppresses OnDisable and OnDestroy
        /// while every root tree is dropped, and then all queues and coroutines are cleared.
        /// </summary>
        internal static void Reset()
        {
            silent = true;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null)
                    DestroyTree(go, true);
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            timedDestroys.Clear();
            fixedAccumulator = 0;
            composing = false;
            silent = false;
            Coroutines.Reset();
        }
    }
}
