/*
 * Per-scene key-value store for handing values between scenes: packages maps a scene name to that
 * scene's own dictionary. Static methods go through the singleton, and the overloads without a
 * scene name use the active scene. When a scene unloads its dictionary is emptied, so values last
 * until the scene they target is left.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Mail : Singleton<Mail>
{
    public Dictionary<string, Dictionary<string, object>> packages = new Dictionary<string, Dictionary<string, object>>();

    private void Awake()
    {
        SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
    }

    private void SceneManagerOnSceneUnloaded(Scene scene)
    {
        // The inner dictionary is cleared, but the scene's key stays in packages.
        if (packages.ContainsKey(scene.name))
            packages[scene.name].Clear();
    }

    private T InternalGetPackage<T>(string scene, string key, T defaultValue)
    {
        // A missing scene or key gives defaultValue; a stored value of another type makes the cast
        // throw.
        if (packages.ContainsKey(scene) && packages[scene].ContainsKey(key))
            return (T)packages[scene][key];
        else
            return defaultValue;
    }

    private T InternalGetPackage<T>(string key, T defaultValue)
    {
        return InternalGetPackage<T>(SceneManager.GetActiveScene().name, key, defaultValue);
    }

    public static T GetPackage<T>(string scene, string key, T defaultValue)
    {
        return Singleton<Mail>.Instance.InternalGetPackage(scene, key, defaultValue);
    }

    public static T GetPackage<T>(string key, T defaultValue)
    {
        return Singleton<Mail>.Instance.InternalGetPackage(key, defaultValue);
    }

    private void InternalAddPackage(string scene, string key, object value)
    {
        // Creates the scene's dictionary on first use; an existing key is overwritten.
        if (!packages.ContainsKey(scene))
            packages.Add(scene, new Dictionary<string, object>());

        packages[scene][key] = value;
    }

    private void InternalAddPackage(string key, object value)
    {
        InternalAddPackage(SceneManager.GetActiveScene().name, key, value);
    }

    public static void AddPackage(string scene, string key, object value)
    {
        Singleton<Mail>.Instance.InternalAddPackage(scene, key, value);
    }

    public static void AddPackage(string key, object value)
    {
        Singleton<Mail>.Instance.InternalAddPackage(key, value);
    }

    private bool InternalHasPackage(string scene, string key)
    {
        return packages.ContainsKey(scene) && packages[scene].ContainsKey(key);
    }

    private bool InternalHasPackage(string key)
    {
        return InternalHasPackage(SceneManager.GetActiveScene().name, key);
    }

    public static bool HasPackage(string scene, string key)
    {
        return Singleton<Mail>.Instance.InternalHasPackage(scene, key);
    }

    public static bool HasPackage(string key)
    {
        return Singleton<Mail>.Instance.InternalHasPackage(key);
    }
}
