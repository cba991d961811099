// Stands in for the Google Play Games plugin: sign-in, saved games, the legacy cloud save and leaderboards.
using System;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// Signs in while the device is online. Scores and achievement progress are kept in memory
    /// under the mapped ids; the saved games and the legacy cloud-save slots are files under
    /// persistentDataPath.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public Dictionary<string, long> Scores { get; private set; }
        public Dictionary<string, double> Achievements { get; private set; }

        private readonly PlayGamesClientConfiguration configuration;
        private readonly Dictionary<string, string> idMappings = new Dictionary<string, string>();
        private readonly LocalUser user = new LocalUser();
        private readonly SavedGameClient savedGameClient;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            Scores = new Dictionary<string, long>();
            Achievements = new Dictionary<string, double>();
            savedGameClient = new SavedGameClient(user);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>
        /// Makes the instance Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            }
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Saved games answer only when the configuration enabled them.
        /// </summary>
        public ISavedGameClient SavedGame
        {
            get { return configuration.SavedGamesEnabled ? savedGameClient : null; }
        }

        public void AddIdMapping(string fromId, string toId)
        {
            idMappings[fromId] = toId;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            // The UI calls in this stub only log, while the real plugin opens the Play Games
            // screens.
            Debug.Log("Google Play Games: showing leaderboard " + MapId(leaderboardId));
        }

        /// <summary>
        /// Reads the legacy cloud-save slot an older version of the game kept (the file
        /// GooglePlayGames.State{slot}); data is null when the slot is empty.
        /// </summary>
        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            if (!configuration.DeprecatedCloudSaveEnabled || !user.authenticated)
            {
                listener.OnStateLoaded(false, slot, null);
                return;
            }
            string path = Path.Combine(Application.persistentDataPath, "GooglePlayGames.State" + slot);
            // This stub never goes to the network and never calls OnStateConflict, while the real
            // legacy cloud save fetches the slot from the server and can report a conflict.
            listener.OnStateLoaded(true, slot, File.Exists(path) ? File.ReadAllBytes(path) : null);
        }

        private string MapId(string id)
        {
            string mapped;
            return idMappings.TryGetValue(id, out mapped) ? mapped : id;
        }

        #region ISocialPlatform

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                // Scores and progress stay in memory in this stub and the callback runs
                // synchronously, while the real plugin sends them to Google Play Games and answers
                // asynchronously.
                Scores[MapId(board)] = score;
            }
            callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                // The percentage is stored as given here, while the real plugin reveals the
                // achievement at 0, unlocks it at 100 and turns the percentage into steps for
                // incremental achievements.
                Achievements[MapId(achievementID)] = progress;
            }
            callback(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Google Play Games: showing achievements");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Google Play Games: showing all leaderboards");
        }

        #endregion

        private class LocalUser : ILocalUser
        {
            /// <summary>
            /// Id and name are always empty in this stub, while the real plugin gives the signed-in
            /// player's id and name.
            /// </summary>
            public string id { get { return string.Empty; } }
            public string userName { get { return string.Empty; } }
            public bool authenticated { get; private set; }

            /// <summary>
            /// Signing in needs the network.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                // This stub signs in at once from network reachability alone and calls back before
                // returning, while the real plugin signs in through Google Play services and
                // answers asynchronously.
                authenticated = Application.internetReachability != NetworkReachability.NotReachable;
                callback(authenticated);
            }
        }
    }

    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }
        public bool DeprecatedCloudSaveEnabled { get; private set; }

        public class Builder
        {
            private readonly PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

            public Builder EnableSavedGames()
            {
                configuration.SavedGamesEnabled = true;
                return this;
            }

            public Builder EnableDeprecatedCloudSave()
            {
                configuration.DeprecatedCloudSaveEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return configuration;
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// Only ReadCacheOrNetwork exists in this stub, and every client method ignores the source
        /// argument, while the real enum also has ReadNetworkOnly.
        /// </summary>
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
        /// <summary>
        /// The real enum also has TimeoutError and InternalError, which this stub never reports.
        /// </summary>
        Success = 1,
        AuthenticationError = -3,
        BadInputError = -4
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
        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description)
            {
                update.UpdatedDescription = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.UpdatedPlayedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }

    /// <summary>
    /// One copy of a saved game. Opening hands out a copy that remembers the version it was read
    /// at; committing through a copy older than the saved one keeps the commit as a conflicting
    /// copy, which the next open hands to the conflict callback.
    /// </summary>
    internal class SavedGameCopy : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public string Description { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }
        public int Version { get; set; }
        public byte[] Data { get; set; }

        [JsonIgnore]
        public bool IsOpen { get; set; }

        public SavedGameCopy Copy(bool open)
        {
            SavedGameCopy copy = (SavedGameCopy)MemberwiseClone();
            copy.IsOpen = open;
            return copy;
        }
    }

    /// <summary>
    /// Keeps every saved game, and each one's unresolved conflicting copy, in the file
    /// GooglePlayGames.SavedGames.json under persistentDataPath.
    /// </summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private class Saves
        {
            public Dictionary<string, SavedGameCopy> Games = new Dictionary<string, SavedGameCopy>();
            public Dictionary<string, SavedGameCopy> Conflicts = new Dictionary<string, SavedGameCopy>();
        }

        private readonly ILocalUser user;

        public SavedGameClient(ILocalUser user)
        {
            this.user = user;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "GooglePlayGames.SavedGames.json"); }
        }

        private static Saves Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Saves>(File.ReadAllText(FilePath)) : new Saves();
        }

        private static void Write(Saves saves)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(saves));
        }

        public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
        {
            List<ISavedGameMetadata> games = new List<ISavedGameMetadata>();
            if (user.authenticated)
            {
                foreach (SavedGameCopy game in Read().Games.Values)
                {
                    games.Add(game.Copy(false));
                }
            }
            callback(user.authenticated ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, games);
        }

        /// <summary>
        /// A missing saved game opens empty and is kept once committed.
        /// </summary>
        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!user.authenticated)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            Saves saves = Read();
            SavedGameCopy game;
            if (!saves.Games.TryGetValue(filename, out game))
            {
                game = new SavedGameCopy { Filename = filename, Data = new byte[0] };
            }
            SavedGameCopy conflict;
            if (!saves.Conflicts.TryGetValue(filename, out conflict))
            {
                completedCallback(SavedGameRequestStatus.Success, game.Copy(true));
                return;
            }
            Resolver resolver = new Resolver(chosen => {
                Saves current = Read();
                current.Games[filename] = ((SavedGameCopy)chosen).Copy(false);
                current.Games[filename].Version = game.Version + 1;
                current.Conflicts.Remove(filename);
                Write(current);
                OpenWithManualConflictResolution(filename, source, prefetchDataOnConflict, conflictCallback, completedCallback);
            });
            // The data of both copies is passed whatever prefetchDataOnConflict says, while the
            // real plugin passes the data only when prefetching was asked for.
            conflictCallback(resolver, game.Copy(false), game.Data, conflict.Copy(false), conflict.Data);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!metadata.IsOpen)
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, ((SavedGameCopy)metadata).Data);
        }

        /// <summary>
        /// Closes the opened copy.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameCopy opened = (SavedGameCopy)metadata;
            if (!opened.IsOpen)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            opened.IsOpen = false;
            SavedGameCopy committed = opened.Copy(false);
            committed.Data = updatedBinaryData;
            committed.Description = updateForMetadata.UpdatedDescription ?? committed.Description;
            committed.TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? committed.TotalTimePlayed;
            committed.LastModifiedTimestamp = DateTime.UtcNow;

            Saves saves = Read();
            SavedGameCopy saved;
            if (saves.Games.TryGetValue(committed.Filename, out saved) && saved.Version != opened.Version)
            {
                saves.Conflicts[committed.Filename] = committed;
            }
            else
            {
                committed.Version = opened.Version + 1;
                saves.Games[committed.Filename] = committed;
            }
            Write(saves);
            callback(SavedGameRequestStatus.Success, committed);
        }

        private class Resolver : IConflictResolver
        {
            private readonly Action<ISavedGameMetadata> choose;

            public Resolver(Action<ISavedGameMetadata> choose)
            {
                this.choose = choose;
            }

            public void ChooseMetadata(ISavedGameMetadata chosenMetadata)
            {
                choose(chosenMetadata);
            }
        }
    }
}
