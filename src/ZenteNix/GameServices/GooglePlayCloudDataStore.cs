/*
 * Keeps cloud data as an in-memory string-keyed dictionary that is saved as UTF-8 JSON in the
 * Google Play saved game file named by SAVE_GAME_FILENAME. Until saved games are known to be in
 * use, LoadState first lists all saved games. If the slot is found, loading switches to opening
 * and reading that file. If not, it falls back to the legacy cloud-save slot 0, but only if the
 * runtime flag allows it. Each setter that changes a value calls SaveState, which opens the file
 * and commits the whole dictionary. Every load path ends with LoadCompleted, and DataUpdated fires
 * when new data was read.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using AmplitudeNS.MiniJSON;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


namespace ZenteNix.GameServices
{
	public class GooglePlayCloudDataStore : OnStateLoadedListener, IPlatformCloudDataStore
	{
		public event EventHandler LoadCompleted = delegate {};
		public event EventHandler DataUpdated = delegate {};
		
		// If this flag is set to False, legacy save games will not be considered when loading.
		public static readonly string LEGACY_ALLOWED_FLAG = "GameServices.AllowLegacyGPSave";
		
		public GooglePlayCloudDataStore() {}
		
		
		private static readonly string SAVE_GAME_FILENAME = "primarySlot";
		
		/// <summary>
		/// Set by SaveState or by finding the slot. Once it is true, LoadState opens the file
		/// directly and skips both the listing and the legacy path.
		/// </summary>
		private bool usingSavedGamesApi = false;
			
		private Dictionary<string, object> localDataStore = new Dictionary<string, object>();
		/// <summary>
		/// Marks the start of the span that the next commit adds to the saved game's played time.
		/// </summary>
		private DateTime lastLoadTime = DateTime.UtcNow;
		
		private ISavedGameClient __cachedClient = null;
		/// <summary>
		/// The client is looked up on first use and then cached, so PlayGamesPlatform only needs to
		/// be set up by the first load or save.
		/// </summary>
		private ISavedGameClient Client {
			get {
				if (__cachedClient == null) __cachedClient = PlayGamesPlatform.Instance.SavedGame;
				return __cachedClient;
			}
		}		
		
		#region IPlatformCloudDataStore implementation
		
		public void LoadState() {
			if (!usingSavedGamesApi) {
				Client.FetchAllSavedGames(DataSource.ReadCacheOrNetwork, OnFetchAllSavedGames);
			}
			else {
				Client.OpenWithManualConflictResolution(SAVE_GAME_FILENAME,
				                                                 DataSource.ReadCacheOrNetwork,
				                                                 true,
				                                                 OnOpenConflict,
				                                                 OnOpenForReadingCompleted);
			}
		}
		
		public void SaveState() {
			usingSavedGamesApi = true;
			Client.OpenWithManualConflictResolution(SAVE_GAME_FILENAME,
			                                                 DataSource.ReadCacheOrNetwork,
			                                                 true,
			                                                 OnOpenConflict,
			                                                 OnOpenForWritingCompleted);
		}
		
		public string GetString(string key, string defaultValue) {
			// A stored value that is not a string comes back as null, because of the "as" cast.
			return localDataStore.ContainsKey(key) ? localDataStore[key] as string : defaultValue;
		}
		
		public void SetString(string key, string value) {
			// Only a new key or a changed value triggers a save, so setting the same value again
			// causes no write.
			if (!localDataStore.ContainsKey(key) || (localDataStore[key] as string) != value) {
				localDataStore[key] = value;
				SaveState();
			}
		}
		
		public int GetInt(string key, int defaultValue) {
			// Convert is used instead of a cast because values read back from JSON may be a
			// different numeric type than the one stored.
			return localDataStore.ContainsKey(key) ? Convert.ToInt32(localDataStore[key]) : defaultValue;
		}
		
		public void SetInt(string key, int value) {
			// The stored value is converted before it is compared, so a loaded numeric value equal
			// to the new int skips the save.
			if (!localDataStore.ContainsKey(key) || Convert.ToInt32(localDataStore[key]) != value) {
				localDataStore[key] = value;
				SaveState();
			}
		}
		
		public float GetFloat(string key, float defaultValue) {
			return localDataStore.ContainsKey(key) ? Convert.ToSingle(localDataStore[key]) : defaultValue;
		}
		
		public void SetFloat(string key, float value) {
			if (!localDataStore.ContainsKey(key) || Convert.ToSingle(localDataStore[key]) != value) {
				localDataStore[key] = value;
				SaveState();
			}
		}
		
		#endregion
		
		
		#region OnStateLoadedListener implementation (LEGACY)
		
		/// <summary>
		/// Data loaded through the legacy API is saved again at once. That save writes it to the
		/// saved game file and sets usingSavedGamesApi, so later loads skip the legacy path.
		/// </summary>
		public void OnStateLoaded(bool success, int slot, byte[] data) {
			if (data != null) {
				LoadLocalDataStore(data);
				lastLoadTime = DateTime.UtcNow;
				SaveState();
			}
			// Both events fire even when no data arrived, so a waiting caller is always released.
			DataUpdated(this, EventArgs.Empty);
			LoadCompleted(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// When the server copy exists it replaces the store, and the returned bytes come from the
		/// resulting store.
		/// </summary>
		public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData) {
			if (serverData != null) LoadLocalDataStore(serverData);
			DataUpdated(this, EventArgs.Empty);
			return GetLocalDataStoreBytes();
		}
		
		public void OnStateSaved(bool success, int slot) {}
		
		#endregion
		
		
		// Callback: The result of FetchAllSavedGames
		private void OnFetchAllSavedGames(SavedGameRequestStatus status, List<ISavedGameMetadata> games) {
			if (status == SavedGameRequestStatus.Success) {
				foreach (ISavedGameMetadata game in games) {
					// Only an exact filename match counts. Other saved games are ignored.
					if (game.Filename == SAVE_GAME_FILENAME) {
						usingSavedGamesApi = true;
						// An already-open game is read straight away without being opened a second
						// time.
						if (game.IsOpen) {
							OnOpenForReadingCompleted(SavedGameRequestStatus.Success, game);
						}
						else {
							Client.OpenWithManualConflictResolution(game.Filename,
							                                                 DataSource.ReadCacheOrNetwork,
							                                                 true,
							                                                 OnOpenConflict,
							                                                 OnOpenForReadingCompleted);
						}
						// Returning here leaves LoadCompleted to the read callbacks, so it is
						// raised once.
						return;
					}
				}
				
				// Saved Game API is available, but no Saved Game was found -> use the legacy API
				if (PlayerSingleton.Get<RuntimeConfiguration>().GetBoolValue(LEGACY_ALLOWED_FLAG, true)) {
					((PlayGamesPlatform)Social.Active).LoadState(0, this);
					return;
				}
			}
			// Reached when listing fails, or when no slot exists and the legacy fallback is off.
			LoadCompleted(this, EventArgs.Empty);
		}
		
		// Callback: Resolving a conflicted save
		private void OnOpenConflict(IConflictResolver resolver,
		                            ISavedGameMetadata original, byte[] originalData,
		                            ISavedGameMetadata unmerged, byte[] unmergedData) {
			// The copy with the later modified time wins. When the times are equal, the unmerged
			// copy is chosen.
			resolver.ChooseMetadata(original.LastModifiedTimestamp > unmerged.LastModifiedTimestamp ? original : unmerged);
		}
		
		// Callback: The result of OpenWithManualConflictResolution for Reading
		private void OnOpenForReadingCompleted(SavedGameRequestStatus status, ISavedGameMetadata game) {
			if (status == SavedGameRequestStatus.Success) {
				Client.ReadBinaryData(game, OnReadBinaryData);
			}
			else LoadCompleted(this, EventArgs.Empty);
		}
		
		// Callback: The result of ReadBinaryData
		private void OnReadBinaryData(SavedGameRequestStatus status, byte[] data) {
			// A failed, null or empty read keeps the current dictionary and skips DataUpdated.
			if (status == SavedGameRequestStatus.Success && data != null && data.Length > 0) {
				LoadLocalDataStore(data);
				lastLoadTime = DateTime.UtcNow;
				DataUpdated(this, EventArgs.Empty);
			}
			LoadCompleted(this, EventArgs.Empty);
		}
		
		// Callback: The result of OpenWithManualConflictResolution for Writing
		private void OnOpenForWritingCompleted(SavedGameRequestStatus status, ISavedGameMetadata game) {
			if (status == SavedGameRequestStatus.Success) {
				// Played time grows by the time since the last load or commit. For example, 10
				// minutes saved plus 3 minutes since then commits 13 minutes.
				SavedGameMetadataUpdate update =
					new SavedGameMetadataUpdate.Builder()
						.WithUpdatedPlayedTime(game.TotalTimePlayed + (DateTime.UtcNow - lastLoadTime))
						.WithUpdatedDescription("Saved Game on " + DateTime.Now.ToString("m")).Build();
				// The commit's completion callback does nothing with the result.
				Client.CommitUpdate(game, update, GetLocalDataStoreBytes(), (_1, _2) => {});
				// Resetting the clock means the next commit adds only the time that passes after
				// this one.
				lastLoadTime = DateTime.UtcNow;
			}
		}
		
		
		// Utility: Converts the localDataStore into a byte[] stream.
		private byte[] GetLocalDataStoreBytes() {
			// The whole dictionary is serialized on every save, not just the key that changed.
			return new UTF8Encoding().GetBytes(Json.Serialize(localDataStore));
		}
		
		// Utility: Populates the localDataStore with the given byte[] stream.
		private void LoadLocalDataStore(byte[] data) {
			// Data that is not a JSON object leaves the current store as it is.
			localDataStore = Json.Deserialize(new UTF8Encoding().GetString(data)) as Dictionary<string, object> ?? localDataStore;
		}
		
	}
	
}
