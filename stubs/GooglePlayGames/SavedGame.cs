// Stand-in for the Google Play Games plug-in's saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a file under Application.persistentDataPath/savedgames.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ConflictResolutionStrategy = GooglePlayGames.SavedGame.ConflictResolutionStrategy;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The plug-in also has TimeoutError (-1), which nothing here returns.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    /// <summary>
    /// Only three members are kept, while the plug-in's metadata also carries playtime,
    /// last-modified time and a cover image URL.
    /// </summary>
    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public struct Builder
        {
            string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void Delete(ISavedGameMetadata metadata);
    }

    sealed class LocalSavedGame : ISavedGameMetadata
    {
        public LocalSavedGame(string filename, string description, bool isOpen)
        {
            Filename = filename;
            Description = description;
            IsOpen = isOpen;
        }

        public bool IsOpen { get; }
        public string Filename { get; }
        public string Description { get; }
    }

    sealed class LocalSavedGameClient : ISavedGameClient
    {
        static readonly Regex validName = new Regex("^[a-zA-Z0-9\\-._~]{1,100}$");

        readonly ILocalUser player;
        readonly bool enabled;

        public LocalSavedGameClient(ILocalUser player, bool enabled)
        {
            this.player = player;
            this.enabled = enabled;
        }

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "savedgames"); } }

        /// <summary>
        /// Here, as in CommitUpdate and ReadBinaryData, the callback runs before the method
        /// returns, while the plug-in calls it later on the game thread once the request finishes.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            SavedGameRequestStatus status = Check();
            if (status == SavedGameRequestStatus.Success && (filename == null || !validName.IsMatch(filename)))
            {
                status = SavedGameRequestStatus.BadInputError;
            }
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            // Opening a name that is not there yet makes an empty saved game, as the service does.
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, filename);
            if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
            completedCallback(SavedGameRequestStatus.Success, new LocalSavedGame(filename, null, true));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = CheckOpen(metadata);
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status, metadata);
                return;
            }
            File.WriteAllBytes(Path.Combine(Folder, metadata.Filename), updatedBinaryData);
            // The new description goes only into the returned metadata and is written nowhere, so
            // the next open gives a null one, while the service keeps it with the saved game.
            callback(SavedGameRequestStatus.Success, new LocalSavedGame(metadata.Filename, updateForMetadata.UpdatedDescription ?? metadata.Description, false));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameRequestStatus status = CheckOpen(metadata);
            completedCallback(status, status == SavedGameRequestStatus.Success ? File.ReadAllBytes(Path.Combine(Folder, metadata.Filename)) : null);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            if (Check() == SavedGameRequestStatus.Success && metadata != null) File.Delete(Path.Combine(Folder, metadata.Filename));
        }

        SavedGameRequestStatus Check()
        {
            if (!player.authenticated) return SavedGameRequestStatus.AuthenticationError;
            return enabled ? SavedGameRequestStatus.Success : SavedGameRequestStatus.InternalError;
        }

        SavedGameRequestStatus CheckOpen(ISavedGameMetadata metadata)
        {
            SavedGameRequestStatus status = Check();
            if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen)) return SavedGameRequestStatus.BadInputError;
            return status;
        }
    }
}
