// Stand-in for UnityEngine.Advertisements (Unity Ads): ads are ready and a shown video finishes at once; not Unity's code.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Host-side, not Unity API: whether ads are ready, and the result of the next shown video.
        public static bool ready = true;
        public static ShowResult nextResult = ShowResult.Finished;

        static Advertisement() => EngineHost.OnReset(Reset);

        static void Reset()
        {
            ready = true;
            nextResult = ShowResult.Finished;
        }

        public static bool isSupported => true;

        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions options)
        {
            var result = ready ? nextResult : ShowResult.Failed;
            nextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(result);
        }
    }
}
