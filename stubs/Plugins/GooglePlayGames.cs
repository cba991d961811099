// Stands in for the Google Play Games plugin: sign-in, saved games and leaderboards.
using System;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Makes the instance Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            throw new NotImplementedException();
        }

        public ISavedGameClient SavedGame
        {
            get { throw new NotImplementedException(); }
        }

        public void AddIdMapping(string fromId, string toId)
        {
            throw new NotImplementedException();
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            throw new NotImplementedException();
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException();
        }

        #region ISocialPlatform

        public ILocalUser localUser
        {
            get { throw new NotImplementedException(); }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            throw new NotImplementedException();
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            throw new NotImplementedException();
        }

        public void ShowAchievementsUI()
        {
            throw new NotImplementedException();
        }

        public void ShowLeaderboardUI()
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                throw new NotImplementedException();
            }

            public Builder EnableDeprecatedCloudSave()
            {
                throw new NotImplementedException();
            }

            public PlayGamesClientConfiguration Build()
            {
                throw new NotImplementedException();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    /// <summary>
    /// Receives the results of the legacy cloud save.
    /// </summary>
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);

        /// <summary>
        /// Returns the data that resolves the conflict.
        /// </summary>
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        void OnStateSaved(bool success, int slot);
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success
    }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameClient
    {
        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedDescription(string description)
            {
                throw new NotImplementedException();
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                throw new NotImplementedException();
            }

            public SavedGameMetadataUpdate Build()
            {
                throw new NotImplementedException();
            }
        }
    }
}
