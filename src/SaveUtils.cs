using System.IO;
using UnityEngine;

/// <summary>
/// Text files under Application.persistentDataPath, stored exactly as given.
/// </summary>
public static class SaveUtils
{
    public static void SaveJSON(string file, string json)
    {
        File.WriteAllText(GetPath(file), json);
    }

    /// <summary>
    /// Returns defaultJson when the file does not exist.
    /// </summary>
    public static string LoadJSON(string file, string defaultJson)
    {
        var path = GetPath(file);

        return File.Exists(path) ? File.ReadAllText(path) : defaultJson;
    }

    public static void Delete(string file)
    {
        File.Delete(GetPath(file));
    }

    private static string GetPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }
}
