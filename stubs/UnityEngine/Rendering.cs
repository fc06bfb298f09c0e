// Stand-in for UnityEngine's rendering, particle, animation and gizmo types: state only, nothing is drawn; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        [NonSerialized] bool instanced;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // As in Unity, the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];

        public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));

        public int GetPositions(Vector3[] result)
        {
            int n = Math.Min(result.Length, positions.Length);
            Array.Copy(positions, result, n);
            return n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// Reading mesh here hands back the shared mesh itself, so edits through it change every
        /// filter that shares it; Unity instead gives this filter its own copy of the mesh on first
        /// read.
        /// </summary>
        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public bool isDynamic { get; private set; }
        public Bounds bounds { get; set; }

        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set => verts = (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])uvs.Clone();
            set => uvs = (Vector2[])value.Clone();
        }

        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount => verts.Length;

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts)
                b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Does nothing in this stub, so a mesh gets no normals; Unity computes them from the
        /// triangles and vertices.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void MarkDynamic() => isDynamic = true;
    }

    public class Shader : Object
    {
        Shader() { }

        /// <summary>
        /// Always returns a new shader, whatever the name, and never null; Unity returns null for a
        /// shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;

        /// <summary>
        /// True only for floats set through SetFloat on this material or copied from its source;
        /// Unity also answers true for any property its shader declares.
        /// </summary>
        public bool HasProperty(string name) => floats.ContainsKey(name);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored; Unity uses it as the bit depth of the depth buffer it
        /// creates.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        // Rows run from the bottom up, as in Unity; reads wrap around (the default repeat wrap mode).
        public Color GetPixel(int x, int y) =>
            pixels[(y % height + height) % height * width + (x % width + width) % width];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => Array.ConvertAll(pixels, p => (Color)p);

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = colors[i];
        }

        /// <summary>
        /// Does nothing here, so pixels stay readable even when makeNoLongerReadable is true; Unity
        /// uploads the pixels to the GPU and, with that flag, stops later reads of them.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        // An 8-bit RGBA PNG, top row first.
        public byte[] EncodeToPNG()
        {
            var raw = new byte[(width * 4 + 1) * height];
            int k = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    var p = pixels[y * width + x];
                    raw[k++] = p.r;
                    raw[k++] = p.g;
                    raw[k++] = p.b;
                    raw[k++] = p.a;
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(chunk, 8 + data.Length, ~crc);
            s.Write(chunk, 0, chunk.Length);
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // The pivot is given normalised, as in Unity, and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads leave dest untouched, and the material is ignored; Unity copies source
        /// into dest, through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class Gizmos
    {
        static Gizmos() => EngineHost.OnReset(() => color = Color.white);

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        static GUI() => EngineHost.OnReset(() => skin = new GUISkin());

        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    // Clips are given by the host with AddClip; a played clip runs its length in scaled time.
    public sealed class Animation : Behaviour
    {
        List<string> clipNames = new List<string>();
        List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] string playing;
        [NonSerialized] float playStart;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = clipNames.IndexOf(newName);
            if (i >= 0)
                clips[i] = clip;
            else
            {
                clipNames.Add(newName);
                clips.Add(clip);
            }
        }

        public AnimationClip GetClip(string name)
        {
            int i = clipNames.IndexOf(name);
            return i >= 0 ? clips[i] : clip != null && clip.name == name ? clip : null;
        }

        public int GetClipCount() => clips.Count;

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            if (GetClip(animation) == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = animation;
            playStart = Time.time;
            return true;
        }

        public void Stop() => playing = null;

        public bool IsPlaying(string name) => playing == name && isPlaying;

        public bool isPlaying => playing != null && Time.time - playStart < GetClip(playing).length;
    }

    public sealed class ParticleSystem : Component
    {
        float duration = 5f;
        bool looping = true;
        bool playOnAwake = true;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        bool shapeEnabled = true;
        float shapeRadius = 1f;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float playStart, pauseTime;

        // Host-side: how many times Play and Clear were called on this system.
        [NonSerialized] public int playCount, clearCount;

        public bool isPlaying => playing && !paused && (looping || Time.time - playStart < duration);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused;
        public bool isEmitting => isPlaying && emissionEnabled;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        void Each(bool withChildren, Action<ParticleSystem> action)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                action(ps);
        }

        public void Play(bool withChildren = true) => Each(withChildren, ps =>
        {
            if (!ps.paused)
                ps.playStart = Time.time;
            else
                ps.playStart += Time.time - ps.pauseTime;
            ps.playing = true;
            ps.paused = false;
            ps.playCount++;
        });

        public void Pause(bool withChildren = true) => Each(withChildren, ps =>
        {
            if (ps.isPlaying)
            {
                ps.paused = true;
                ps.pauseTime = Time.time;
            }
        });

        public void Stop(bool withChildren = true) => Each(withChildren, ps => ps.playing = ps.paused = false);

        /// <summary>
        /// Only counts the call, as the stub holds no particles; Unity removes every live particle.
        /// </summary>
        public void Clear(bool withChildren = true) => Each(withChildren, ps => ps.clearCount++);

        /// <summary>
        /// Holds only a constant; Unity's curve also has a mode, curves and a second constant for
        /// random ranges.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
        }
    }
}
