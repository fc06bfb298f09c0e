using System;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

/// <summary>
/// Counts coins, deaths and defeated enemies for the current level. On level end it hands them to
/// the PostLevel scene and saves progress.
/// </summary>
public class LevelManager : MonoBehaviour
{
    // Set in the Generator scene: the level end then hands PostLevel the next generated level
    // instead of opening the next hand-made one.
    [SerializeField]
    bool generator;

    int coins;
    int deaths;
    int enemies;

    int levelNumber = -1;
    DateTime startTime;

    void Awake()
    {
        // Registers this object's Messenger.Handler methods so the events below reach it.
        Messenger.RegisterAll(this);
    }

    // Use this for initialization
    void Start()
    {
        // A generated level's number comes with the seed, under "LevelNumber".
        levelNumber = generator ? Mail.GetPackage("LevelNumber", 1) : ISSingleton<GameManager>.Instance.GetLevelIndex(ISSingleton<GameManager>.Instance.currentLevelId);
        Toast.Show(LocalizationService.Instance.GetTextByKey("text_level") + " " + levelNumber);
        startTime = DateTime.Now;
    }

    /// <summary>
    /// Counts one death each time OnPlayerDied is raised.
    /// </summary>
    [Messenger.Handler(Events.OnPlayerDied)]
    void OnPlayerDied()
    {
        deaths++;
    }

    [Messenger.Handler(Events.OnLevelEnded)]
    void OnLevelEnded()
    {
        var progressData = new Dictionary<string, object>
        {
            {"level_id", ISSingleton<GameManager>.Instance.currentLevelId}
        };

        Mail.AddPackage("PostLevel", "Coins", coins);
        Mail.AddPackage("PostLevel", "Deaths", deaths);
        // Time is sent as a TimeSpan of wall-clock time since Start.
        Mail.AddPackage("PostLevel", "Time", DateTime.Now - startTime);
        Mail.AddPackage("PostLevel", "Enemies", enemies);

        // A generated level is counted and PostLevel gets the next one's number and the same
        // complexity, which its Continue hands to SyncSeed.
        if (generator)
        {
            var complexity = Mail.GetPackage("Complexity", 1);
            MyAnalytics.CustomEvent(MyAnalytics.GeneratorLevelCompleted, new Dictionary<string, object>
            {
                {"level_number", levelNumber},
                {"complexity", complexity}
            });
            Mail.AddPackage("PostLevel", "Generator", true);
            Mail.AddPackage("PostLevel", "LevelNumber", levelNumber + 1);
            Mail.AddPackage("PostLevel", "Complexity", complexity);
            GameManager.Data.IncrementGeneratorLevels();
        }
        else
        {
            MyAnalytics.CustomEvent("Progress/LevelCompleted", progressData);
            // The next level is opened and the totals are added before Save, so that one save
            // includes all of them.
            ISSingleton<GameManager>.Instance.OpenNextLevel();
        }

        GameManager.Data.AddDeaths(deaths);
        GameManager.Data.AddCoins(coins);
        
        ISSingleton<GameManager>.Instance.Save();

        // Both branches load PostLevel, and "End" tells it whether another level follows.
        // currentLevelId only advances when one does. After a generated level it stays, and
        // PostLevel goes by "Generator" before "End".
        var nextLevel = generator ? null : ISSingleton<GameManager>.Instance.GetNextLevel();
        if (nextLevel != null)
        {
            ISSingleton<GameManager>.Instance.currentLevelId = nextLevel.id;
            Mail.AddPackage("PostLevel", "End", false);
            SceneManager.LoadScene("PostLevel");
        }
        else
        {
            Mail.AddPackage("PostLevel", "End", true);
            SceneManager.LoadScene("PostLevel");
        }
    }

    [Messenger.Handler(Events.OnCoinCollected)]
    void OnCoinCollected()
    {
        coins++;
        Messenger.Invoke(Events.OnUIUpdated);
    }

    [Messenger.Handler(Events.OnEnemyDied)]
    public void OnEnemyDied()
    {
        enemies++;
    }
}
