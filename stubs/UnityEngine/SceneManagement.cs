// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are host-registered build actions; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly int handle = ++nextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool live;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft = 3;
        internal Action onDone;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed = op => { };

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            completed(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public int handle => data?.handle ?? 0;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.live;
        public int rootCount => data?.roots.Count ?? 0;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.ToArray();

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string>();
        internal static SceneData active;
        internal static SceneData building;
        internal static SceneData dontDestroyOnLoad;
        static readonly List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();

        static SceneManager() { Reset(); }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// Fixed at 1 here; Unity counts every scene currently loaded.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => buildOrder.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static Scene GetSceneByName(string name) => active != null && active.name == name ? new Scene(active) : default;

        internal static SceneData SceneForNewObjects() => building ?? active;

        internal static void Reset()
        {
            builders.Clear();
            buildOrder.Clear();
            loads.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            building = null;
            active = new SceneData { name = "Untitled", live = true };
            dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", live = true };
        }

        internal static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name))
                buildOrder.Add(name);
            builders[name] = build;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// The mode is ignored here and in LoadSceneAsync: every load unloads the active scene and
        /// sceneLoaded reports Single, while Unity keeps the loaded scenes with Additive.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName))
                return;
            if (Engine.inFrame)
                loads.Add((sceneName, null));
            else
                Load(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(buildOrder[sceneBuildIndex]);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName))
                return null;
            var op = new AsyncOperation();
            loads.Add((sceneName, op));
            return op;
        }

        static bool CanLoad(string sceneName)
        {
            if (sceneName != null && builders.ContainsKey(sceneName))
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Runs at the end of each frame: a plain load happens now, an async one after its frames have passed.
        internal static void EndOfFrame()
        {
            foreach (var entry in loads.ToArray())
            {
                var op = entry.op;
                if (op != null)
                {
                    if (--op.framesLeft > 0 || !op.allowSceneActivation)
                    {
                        op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                        continue;
                    }
                }
                loads.Remove(entry);
                Load(entry.name);
                op?.Finish();
            }
        }

        static void Load(string name)
        {
            var old = active;
            foreach (var root in old.roots.ToArray())
                Engine.DestroyNow(root);
            old.live = false;
            sceneUnloaded?.Invoke(new Scene(old));
            var scene = new SceneData { name = name, buildIndex = buildOrder.IndexOf(name) };
            active = scene;
            activeSceneChanged?.Invoke(new Scene(old), new Scene(scene));
            building = scene;
            try
            {
                builders[name]();
            }
            finally
            {
                building = null;
            }
            scene.live = true;
            foreach (var root in scene.roots.ToArray())
                Engine.ReconcileTree(root);
            sceneLoaded?.Invoke(new Scene(scene), LoadSceneMode.Single);
        }
    }
}
