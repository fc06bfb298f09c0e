// Composes objects as a scene or prefab file would: names, layers, components and their serialized fields.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Static builders that assemble live GameObjects the way a scene or prefab file would. Obj
    /// creates and parents an object. Add and Set fill serialized fields by reflection. The
    /// remaining helpers attach physics, audio, rendering and UI pieces on top of Obj.
    /// </summary>
    public static class Compose
    {
        /// <summary>
        /// These are layer indices, not masks. They go straight into GameObject.layer and are
        /// turned into bit masks only through Mask.
        /// </summary>
        public const int Ground = 8, PlayerLayer = 9, Enemy = 10, ItemLayer = 11;

        /// <summary>
        /// Registers a display name for each of the four layer constants, so layer 8 is reported as
        /// "Ground" and so on.
        /// </summary>
        public static void NameLayers()
        {
            EngineHost.SetLayerName(Ground, "Ground");
            EngineHost.SetLayerName(PlayerLayer, "Player");
            EngineHost.SetLayerName(Enemy, "Enemy");
            EngineHost.SetLayerName(ItemLayer, "Item");
        }

        /// <summary>
        /// Sets bit 1&lt;&lt;l for each layer and ORs the bits together. For example, Mask(Ground,
        /// PlayerLayer) is 256 | 512 = 768. No arguments gives 0, and a repeated layer sets the
        /// same bit again.
        /// </summary>
        public static int Mask(params int[] layers)
        {
            int mask = 0;
            foreach (var l in layers)
                mask |= 1 << l;
            return mask;
        }

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
        {
            var go = new GameObject(name) { layer = layer };
            // Passing false for worldPositionStays keeps the new object's local values, so the
            // localPosition set next is relative to the parent; without a parent it is a world
            // position. z is always 0.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        // Adds a component and sets serialized fields by name: ("field", value) pairs.
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            // An existing component of type T is reused, so a second Add<Rigidbody2D> only sets
            // fields on the first one. BoxCollider2D and AudioSource are always added anew,
            // because one object may carry several of them.
            var c = go.GetComponent<T>();
            if (c == null || typeof(T) == typeof(BoxCollider2D) || typeof(T) == typeof(AudioSource))
                c = go.AddComponent<T>();
            // The params array is read as name/value pairs: even indexes are field names cast to
            // string, odd indexes are values, so it needs an even length.
            for (int i = 0; i < fields.Length; i += 2)
                Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        /// <summary>
        /// Walks from the runtime type up through each base type with DeclaredOnly, so private
        /// fields declared on base classes are reached. At each level a field wins over a property.
        /// A property without a setter is skipped, and the search goes on upward. Returns target so
        /// calls can chain, and throws ArgumentException when nothing matches.
        /// </summary>
        public static T Set<T>(T target, string member, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(member, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return target;
                }
                var p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return target;
                }
            }
            throw new ArgumentException("No field " + member + " on " + target.GetType().Name);
        }

        /// <summary>
        /// Mirrors Set's lookup order (field, then property, per level from the runtime type
        /// upward), but a property only has to exist, not be writable.
        /// </summary>
        public static object Get(object target, string member)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(member, flags);
                if (f != null)
                    return f.GetValue(target);
                var p = t.GetProperty(member, flags);
                if (p != null)
                    return p.GetValue(target);
            }
            throw new ArgumentException("No field " + member + " on " + target.GetType().Name);
        }

        /// <summary>
        /// Adapts boxed values that SetValue would reject. An int becomes a LayerMask or a float,
        /// so Add(go, "radius", 5) fills a float field with 5f. A double becomes a float. A
        /// Component becomes its GameObject. A GameObject becomes its component of the field's
        /// type, which is null if that component is absent. Any other value passes through
        /// unchanged.
        /// </summary>
        static object Convert(object value, Type type)
        {
            if (value is int i && type == typeof(LayerMask))
                return (LayerMask)i;
            if (value is int n && type == typeof(float))
                return (float)n;
            if (value is double d && type == typeof(float))
                return (float)d;
            if (value is Component c && type == typeof(GameObject))
                return c.gameObject;
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return value;
        }

        public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float ox = 0, float oy = 0)
        {
            // AddComponent is called directly rather than going through Add, so each call adds one
            // more collider.
            var b = go.AddComponent<BoxCollider2D>();
            b.size = new Vector2(w, h);
            b.offset = new Vector2(ox, oy);
            b.isTrigger = trigger;
            return b;
        }

        public static Rigidbody2D Body(GameObject go, float gravityScale = 1, bool kinematic = false)
        {
            // Goes through Add, so an existing Rigidbody2D is reused and only its gravity scale
            // and kinematic flag change.
            var rb = Add<Rigidbody2D>(go);
            rb.gravityScale = gravityScale;
            rb.isKinematic = kinematic;
            return rb;
        }

        public static ParticleSystem Particles(string name, Transform parent) => Obj(name, parent).AddComponent<ParticleSystem>();

        public static AudioSource Sound(GameObject go, string clip = null, float volume = 1)
        {
            var a = go.AddComponent<AudioSource>();
            a.volume = volume;
            if (clip != null)
                a.clip = Clip(clip);
            return a;
        }

        public static AudioClip Clip(string name, float seconds = 0.3f)
        {
            // The length is 44100 × seconds samples, truncated, mono at 44100 Hz, not streamed.
            // The default 0.3 s gives 13230 samples. No sample data is written here.
            var clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
            clip.name = name;
            return clip;
        }

        /// <summary>
        /// Each call creates a separate Material on the built-in Sprites/Default shader.
        /// </summary>
        public static Material Material() => new Material(Shader.Find("Sprites/Default"));

        public static SpriteRenderer Sprite(GameObject go, Color color)
        {
            var r = go.AddComponent<SpriteRenderer>();
            r.color = color;
            r.sharedMaterial = Material();
            return r;
        }

        // ---- UI -------------------------------------------------------------------------------

        public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            // Layer 5 is Unity's built-in UI layer. Adding a RectTransform replaces the object's
            // plain Transform, and sizeDelta then sets the width and height in parent units.
            var rt = Obj(name, parent, x, y, 5).AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            var t = Ui(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, Object target, string method, object argument = null)
        {
            // Each control sits on its own new child object made by Ui. Wire then attaches the
            // click handler as a persistent listener named by method.
            var b = Ui(name, parent).gameObject.AddComponent<Button>();
            Wire(b.onClick, target, method, argument);
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, Object target, string method)
        {
            var t = Ui(name, parent).gameObject.AddComponent<Toggle>();
            Wire(t.onValueChanged, target, method, null);
            return t;
        }

        public static Slider Slider(string name, Transform parent, Object target, string method, float max = 1)
        {
            var s = Ui(name, parent).gameObject.AddComponent<Slider>();
            s.maxValue = max;
            Wire(s.onValueChanged, target, method, null);
            return s;
        }

        /// <summary>
        /// A null target leaves the event without a listener. A non-null argument selects the
        /// overload that stores one fixed argument, so LanguageChanged receives "English" or
        /// "Russian". Otherwise the method is bound with no stored argument.
        /// </summary>
        static void Wire(UnityEngine.Events.UnityEventBase e, Object target, string method, object argument)
        {
            if (target == null)
                return;
            if (argument != null)
                e.AddPersistentListener(target, method, argument);
            else
                e.AddPersistentListener(target, method);
        }
    }
}
