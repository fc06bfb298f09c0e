// Stand-in for Google Play Games (GooglePlayGames): a local user signs in at once; saved games are files under persistentDataPath; not the plugin's code.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }

    public enum SavedGameRequestStatus
    {
        Success,
        TimeoutError,
        InternalError,
        AuthenticationError,
        BadInputError
    }

    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI,
        InternalError,
        TimeoutError,
        AuthenticationError,
        BadInputError
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated => UpdatedDescription != null;
        public string UpdatedDescription { get; private set; }
        public bool IsCoverImageUpdated => UpdatedPngCoverImage != null;
        public byte[] UpdatedPngCoverImage { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public struct Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedDescription(string description)
            {
                update.UpdatedDescription = description;
                return this;
            }

            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage)
            {
                update.UpdatedPngCoverImage = newPngCoverImage;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.UpdatedPlayedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build() => update;
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform() => EngineHost.OnReset(() => instance = null);

        readonly LocalUser user = new LocalUser();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) => SavedGame = new SavedGameClient(user);

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform(default);

        // A second call keeps the existing instance (and its signed-in user).
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) =>
            instance ??= new PlayGamesPlatform(configuration);

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public ISavedGameClient SavedGame { get; }

        public void SignOut() => user.authenticated = false;

        // Saved games as files: <name>.bin (data), <name>.json (metadata), <name>.png (cover).
        class SavedGameClient : ISavedGameClient
        {
            record Meta(string Description, long PlayedTicks, DateTime Modified);

            class Metadata : ISavedGameMetadata
            {
                public bool IsOpen { get; init; }
                public string Filename { get; init; }
                public string Description { get; init; }
                public string CoverImageURL { get; init; }
                public TimeSpan TotalTimePlayed { get; init; }
                public DateTime LastModifiedTimestamp { get; init; }
            }

            readonly LocalUser user;

            public SavedGameClient(LocalUser user) => this.user = user;

            static string Folder => Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "savedgames")).FullName;

            static string FilePath(string filename, string extension) => Path.Combine(Folder, filename + extension);

            static void Write(string filename, string description, TimeSpan played) =>
                File.WriteAllText(FilePath(filename, ".json"),
                    JsonSerializer.Serialize(new Meta(description, played.Ticks, DateTime.UtcNow)));

            static Metadata Read(string filename, bool open)
            {
                var meta = JsonSerializer.Deserialize<Meta>(File.ReadAllText(FilePath(filename, ".json")));
                var cover = FilePath(filename, ".png");
                return new Metadata
                {
                    IsOpen = open,
                    Filename = filename,
                    Description = meta.Description,
                    CoverImageURL = File.Exists(cover) ? new Uri(cover).AbsoluteUri : null,
                    TotalTimePlayed = TimeSpan.FromTicks(meta.PlayedTicks),
                    LastModifiedTimestamp = meta.Modified
                };
            }

            /// <summary>
            /// Callbacks run before the method returns, and the data source and conflict strategy
            /// are ignored because there is only one local copy; the plugin reports these results
            /// asynchronously.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
                ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (!user.authenticated)
                {
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                if (filename == null || !Regex.IsMatch(filename, @"^[a-zA-Z0-9\-._~]{1,100}$"))
                {
                    callback(SavedGameRequestStatus.BadInputError, null);
                    return;
                }
                if (!File.Exists(FilePath(filename, ".json")))
                    Write(filename, "", TimeSpan.Zero);
                callback(SavedGameRequestStatus.Success, Read(filename, true));
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
                byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                var status = Check(metadata);
                if (status != SavedGameRequestStatus.Success)
                {
                    callback(status, null);
                    return;
                }
                var name = metadata.Filename;
                File.WriteAllBytes(FilePath(name, ".bin"), updatedBinaryData ?? Array.Empty<byte>());
                if (updateForMetadata.IsCoverImageUpdated)
                    File.WriteAllBytes(FilePath(name, ".png"), updateForMetadata.UpdatedPngCoverImage);
                Write(name, updateForMetadata.UpdatedDescription ?? metadata.Description,
                    updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed);
                callback(SavedGameRequestStatus.Success, Read(name, false));
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                var status = Check(metadata);
                var data = FilePath(metadata?.Filename ?? "", ".bin");
                completedCallback(status, status != SavedGameRequestStatus.Success ? null
                    : File.Exists(data) ? File.ReadAllBytes(data) : Array.Empty<byte>());
            }

            /// <summary>
            /// No UI is shown. A create request gives a blank save with an empty filename;
            /// otherwise the most recently modified save is picked, and with none the result is
            /// UserClosedUI. The plugin shows a UI and lets the player choose instead.
            /// </summary>
            public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
                bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
            {
                if (!user.authenticated)
                {
                    callback(SelectUIStatus.AuthenticationError, null);
                    return;
                }
                if (showCreateSaveUI)
                {
                    callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = "", Description = "" });
                    return;
                }
                var newest = Directory.GetFiles(Folder, "*.json")
                    .Select(f => Read(Path.GetFileNameWithoutExtension(f), false))
                    .OrderByDescending(m => m.LastModifiedTimestamp)
                    .FirstOrDefault();
                callback(newest != null ? SelectUIStatus.SavedGameSelected : SelectUIStatus.UserClosedUI, newest);
            }

            // Operations need a signed-in user and a save that Open returned.
            SavedGameRequestStatus Check(ISavedGameMetadata metadata) =>
                !user.authenticated ? SavedGameRequestStatus.AuthenticationError
                : metadata == null || !metadata.IsOpen ? SavedGameRequestStatus.BadInputError
                : SavedGameRequestStatus.Success;
        }
    }
}
