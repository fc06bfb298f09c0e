// Stand-in for UnityEngine.Time: frames of fixed length driven by the host; not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta;
        static double now, unscaledNow;
        static float scale = 1f;

        internal static double fixedTimeAsDouble;
        internal static bool inFixedTimeStep;

        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble => inFixedTimeStep ? fixedTimeAsDouble : now;
        public static float unscaledTime => (float)unscaledNow;
        public static float fixedTime => (float)fixedTimeAsDouble;
        public static float realtimeSinceStartup => (float)unscaledNow;
        /// <summary>
        /// Counts from the first frame, not from the last scene load as in Unity, since a scene
        /// load does not reset it here.
        /// </summary>
        public static float timeSinceLevelLoad => (float)now;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Never applied by BeginFrame here; Unity clamps deltaTime to this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0 ? 0 : value;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            scaledDelta = dt * scale;
            now += scaledDelta;
            unscaledNow += dt;
        }

        internal static void Reset()
        {
            scaledDelta = 0;
            unscaledDeltaTime = 0;
            now = unscaledNow = fixedTimeAsDouble = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixedTimeStep = false;
        }
    }
}
