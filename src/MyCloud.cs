/*
 * Wraps Google Play Games sign-in and saved games behind static calls that report their outcome
 * through callbacks instead of return values. InitServices configures the platform with saved
 * games enabled and activates it, and SignIn, Save, Load and ShowSelectUI all go through that
 * platform. A typical flow picks or creates a slot name with ShowSelectUI and then passes it to
 * Save or Load. Save and Load each open the slot with conflicts resolved by longest playtime
 * before touching its data.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public static class MyCloud {
    public static bool isProcessing { get; private set; }

    public static bool authenticated {
        get { return Social.localUser.authenticated; }
    }

    public static void InitServices() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public static void SignIn(Action<bool> callback) {
        Social.localUser.Authenticate(callback);
    }

    public static void SignOut() {
        PlayGamesPlatform.Instance.SignOut();
    }

    public const string saveName = "deadroom_rebirth_";

    /// <summary>
    /// Calls back true only when both the open and the commit succeed; a failed open skips the
    /// commit and reports false.
    /// </summary>
    public static void Save(string filename, byte[] data, byte[] pngData, string description, TimeSpan totalPlaytime, Action<bool> callback) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
            
            if(status == SavedGameRequestStatus.Success) {
                // The commit replaces the slot's cover image, description and played time together
                // with its data.
                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                builder = builder.WithUpdatedPngCoverImage(pngData).WithUpdatedDescription(description).WithUpdatedPlayedTime(totalPlaytime);
                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                
                savedGameClient.CommitUpdate(game, updatedMetadata, data, (status2, savedGame) => {
                    callback(status2 == SavedGameRequestStatus.Success);
                });                
            } else {
                callback(false);
            }
        });
    }

    public static void Load(string filename, Action<bool, byte[]> callback) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
            if(status == SavedGameRequestStatus.Success) { 
                savedGameClient.ReadBinaryData(game, (status2, data) => {
                    // A successful read of an empty slot counts as failure, so callers get data
                    // only when there is something to load.
                    if(status2 == SavedGameRequestStatus.Success && data.Length != 0) {
                        callback(true, data);
                    } else {
                        callback(false, null);
                    }
                });   
            } else {
                callback(false, null);
            }
        });
    }

    public static void ShowSelectUI(bool allowCreateNew, bool allowDelete, Action<bool, string> callback) {
        // The picker lists at most four saved games.
        uint maxNumToDisplay = 4;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.ShowSelectSavedGameUI("Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, (status, game) => {
            if(status == SelectUIStatus.SavedGameSelected) {
                // A null or empty filename gets a fresh name built from saveName plus the current
                // time as a binary value, so the caller still receives a usable slot name.
                if(game.Filename == null || game.Filename.Length == 0 || game.Filename == string.Empty) {
                    callback(true, saveName + DateTime.Now.ToBinary());
                    return;
                }

                callback(true, game.Filename);
            } else {
                callback(false, null);
            }
        });
    }
}
