/*
 * Thin wrapper over Unity Ads that checks whether a placement is ready and shows it, translating
 * the library's ShowResult into its own Result enum for callers.
 */
using UnityEngine.Advertisements;

public static class MyAds {
    /// <summary>
    /// Values mirror ShowResult one to one, so ToResult converts with a plain cast.
    /// </summary>
    public enum Result {
        Failed = ShowResult.Failed,
        Skipped = ShowResult.Skipped,
        Finished = ShowResult.Finished
    }

    public static bool IsReady(string placementId) {
        return Advertisement.IsReady(placementId);
    }

    public static void Show(string placementId, System.Action<MyAds.Result> resultCallback) {
        var options = new ShowOptions {resultCallback = result => { resultCallback(ToResult(result)); }};
        Advertisement.Show(placementId, options);
    }

    public static MyAds.Result ToResult(ShowResult value) {
        return (MyAds.Result) value;
    }
}
