// Stand-in for UnityEngine.Application, Debug, Resources and SystemInfo; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        static string dataPath;

        public static bool isPlaying => true;
        /// <summary>
        /// Fixed false here; Unity reports true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isQuitting { get; internal set; }
        public static string version => "1.0";
        public static string productName => "Game";

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "unity-standin", AppDomain.CurrentDomain.FriendlyName);
                // Built under LocalApplicationData from the app domain's name and created again on
                // every read; Unity derives this path from the company and product names.
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set => dataPath = value;
        }

        /// <summary>
        /// Only sets isQuitting; unlike Unity, no player shuts down.
        /// </summary>
        public static void Quit() => isQuitting = true;
    }

    public static class Debug
    {
        internal static readonly List<string> errors = new List<string>();
        internal static bool quiet;

        static void Write(string text)
        {
            if (!quiet)
                Console.WriteLine(text);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message)
        {
            errors.Add(message?.ToString());
            Write("Error: " + message);
        }

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception) => LogError(exception.ToString());

        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>
        /// Only objects in registered, or text files beside the binary loaded as TextAsset, can be
        /// found; any other type gives null where Unity would load the asset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var o))
                return systemTypeInstance.IsInstanceOfType(o) ? o : null;
            if (!typeof(TextAsset).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(Object))
                return null;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var folder = Path.GetDirectoryName(Path.Combine(dir, path));
            if (!Directory.Exists(folder))
                return null;
            foreach (var file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }
}
