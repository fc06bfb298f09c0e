// Boots the game as the start does, with its own save folder, and gives the device's input to each test.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest(bool boot = true)
    {
        EngineHost.persistentDataPath = dataPath;
        EngineHost.quiet = true;
        if (boot)
            World.Boot();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }

    protected static Player Player => Device.LocalPlayer();

    protected static int Health => Player.GetComponent<PlayerHealth>().health;

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static T Open<T>() where T : Dialog => Object.FindObjectsOfType<T>().FirstOrDefault(d => d.isActive);

    // Walks right until the given dialog opens (the Home zones are in a row).
    protected static void WalkTo<T>() where T : Dialog
    {
        for (int i = 0; i < 400 && Open<T>() == null; i++)
            Device.Hold("Right", 1);
        Device.Wait(15);
    }

    // Waits frame by frame until done, at most the given frames; false when it never was.
    protected static bool Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++)
            Device.Wait(1);
        return done();
    }

    // Registers a level of the grid characters and loads it.
    protected static void Play(string name, params string[] map)
    {
        Levels.RegisterLevel(name, map);
        Load(name);
    }

    // Loads a scene the way the game does and lets its objects start.
    protected static void Load(string scene, int frames = 20)
    {
        Scenes.LoadScene(scene);
        Device.Wait(frames);
    }
}
