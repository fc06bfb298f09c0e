// Stand-in for UnityEngine.GameObject: components, activation, tags and layers; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal SceneData rootScene;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool placeInScene)
        {
            this.name = name;
            transformComponent = new Transform();
            Attach(transformComponent);
            Engine.objects.Add(this);
            if (placeInScene)
                Engine.PlaceNewRoot(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.behaviours.Add(b);
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        /// <summary>
        /// Any value is accepted, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, in CompareTag and in the tag searches below, unlike Unity,
        /// which throws or logs an error for a tag not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                var p = transformComponent.parentTransform;
                if (p != null)
                    return p.gameObject.activeInHierarchy;
                return rootScene != null && rootScene.live;
            }
        }

        public Scene scene
        {
            get
            {
                return new Scene(transformComponent.root.gameObject.rootScene);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
                return;
            active = value;
            Engine.ReconcileTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) =>
            (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy && rootScene != null)
                return null;
            var c = GetComponent(type);
            if (c != null)
                return c;
            foreach (var child in transformComponent.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                    continue;
                c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
                return;
            list.AddRange(GetComponents<T>());
            foreach (var child in transformComponent.children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose GetComponentInParent with no
        /// argument returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transformComponent; t != null; t = t.parentTransform)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null)
                    return (T)(object)c;
            }
            return default;
        }

        /// <summary>
        /// Compares whole names only; Unity's Find also takes a slash-separated path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveObjects())
                if (go.name == name)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.LiveObjects())
                if (go.tag == tag)
                    return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.LiveObjects())
                if (go.tag == tag)
                    list.Add(go);
            return list.ToArray();
        }
    }
}
