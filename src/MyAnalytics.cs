/*
 * Holds analytics event names as constants and forwards custom events, with or without a parameter
 * dictionary, straight to Unity Analytics.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MyAnalytics {
    public const string MainSkinSelected = "Main/SkinSelected";

    public const string ProgressLevelCompleted = "Progress/LevelCompleted";
    public const string GeneratorLevelCompleted = "Generator/LevelCompleted";

    public static void CustomEvent(string eventName) {
        Analytics.CustomEvent(eventName);
    }

    public static void CustomEvent(string eventName, IDictionary<string, object> p) {
        Analytics.CustomEvent(eventName, p);
    }
}
