// Host-side class, not Unity API: does what Unity's native player does for this stand-in (frames, scenes,
// templates, touches, screen, reset between tests).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Length of one frame in seconds.
        public static float frameTime = 0.02f;

        // Errors and exceptions logged since the last Reset.
        public static IReadOnlyList<string> errors => Debug.errors;

        public static bool quiet
        {
            get => Debug.quiet;
            set => Debug.quiet = value;
        }

        public static bool quitRequested => Application.isQuitting;

        // Destroys every object and clears scenes, templates, time, input and every library's state.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.registered.Clear();
            Input.touches.Clear();
            Time.Reset();
            Random.ResetState();
            Debug.errors.Clear();
            Application.isQuitting = false;
            foreach (var reset in resets)
                reset();
        }

        static readonly List<Action> resets = new List<Action>();

        // Libraries with static state call this once so that Reset clears them too.
        internal static void OnReset(Action reset)
        {
            if (!resets.Contains(reset))
                resets.Add(reset);
        }

        public static string persistentDataPath
        {
            get => Application.persistentDataPath;
            set => Application.persistentDataPath = value;
        }

        // Names a layer, as the project's tag manager does (LayerMask.NameToLayer and GetMask read it).
        public static void SetLayerName(int layer, string name) => LayerMask.SetLayerName(layer, name);

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        // Loads a scene at once (outside a frame), as the player does for the first scene.
        public static void LoadScene(string name) => SceneManager.LoadScene(name);

        // Builds a template (a prefab): its objects stay outside every scene, are never woken or updated,
        // and are copied by Instantiate. With a path, Resources.Load finds it.
        public static GameObject Template(string path, Func<GameObject> build)
        {
            bool was = Engine.composing;
            Engine.composing = true;
            GameObject go;
            try
            {
                go = build();
            }
            finally
            {
                Engine.composing = was;
            }
            if (go.transform.parent == null && go.rootScene != null)
            {
                go.rootScene.roots.Remove(go);
                go.rootScene = null;
            }
            if (path != null)
                Resources.registered[path] = go;
            return go;
        }

        // Registers any asset (a ScriptableObject, a texture) for Resources.Load.
        public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(frameTime);
        }

        public static void Seconds(float seconds) => Frame(Mathf.CeilToInt(seconds / frameTime - 1e-4f));
    }
}
