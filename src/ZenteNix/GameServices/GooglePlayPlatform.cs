/*
 * Sets up Google Play Games with saved games enabled, adds deprecated cloud save when the runtime
 * flag allows, and activates the platform. It maps alias names to resource IDs from an optional
 * asset and creates the cloud data store. Authentication then starts. On success, cloud data is
 * loaded and Initialized reports success only once that first load completes. On failure,
 * Initialized reports failure immediately. DataUpdated events from the store are passed on as
 * CloudDataChanged.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;


namespace ZenteNix.GameServices
{
	public class GooglePlayPlatform : IGameServicesPlatform
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler CloudDataChanged = delegate {};
		
		
		public GooglePlayPlatform() {}
		
		
		#region IGameServicesPlatform implementation
		
		public bool Ready {
			// Becomes true as soon as authentication succeeds, which is before the first cloud
			// load has finished.
			get { return authenticated; }
		}
		
		public IPlatformCloudDataStore CloudDataStore {
			get { return cloudDataStore; }
		}
		
		private bool authenticated = false;
		
		private GooglePlayCloudDataStore cloudDataStore;
		
		public void Initialize() {
			PlayGamesClientConfiguration.Builder builder = new PlayGamesClientConfiguration.Builder().EnableSavedGames();
			
			// Reads the same flag the data store uses, so the legacy save API is enabled only when
			// the legacy fallback may be used.
			if (PlayerSingleton.Get<RuntimeConfiguration>().GetBoolValue(GooglePlayCloudDataStore.LEGACY_ALLOWED_FLAG, true)) {
				builder.EnableDeprecatedCloudSave();
			}
			
			PlayGamesPlatform.InitializeInstance(builder.Build());
			PlayGamesPlatform.Activate();
			
			// Google Play doesn't use the same IDs as the store, so add any aliases in that we find
			GameServicesAliasStore aliases = Resources.Load("GameServices/GooglePlayAliases") as GameServicesAliasStore;
			// Without the alias asset no mappings are added, and IDs are passed on unchanged.
			if (aliases != null) {
				foreach (GameServicesAliasStore.Entry alias in aliases.Entries) {
					((PlayGamesPlatform)Social.Active).AddIdMapping(alias.Name, alias.ResourceId);
				}
			}
			
			cloudDataStore = new GooglePlayCloudDataStore();
			cloudDataStore.DataUpdated += OnCloudDataUpdated;
			
			Social.localUser.Authenticate(OnAuthenticated);
		}

		public void ShowLeaderboards() {
			Social.ShowLeaderboardUI();
		}
		public void ShowLeaderboard(string leaderboardId) {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
		}
		public void ReportScore(string leaderboardId, long score) {
			Social.ReportScore(score, leaderboardId, (bool _) => {});
		}
		public void ReportTime(string leaderboardId, long milliseconds) {
			Social.ReportScore(milliseconds, leaderboardId, (bool _) => {});
		}
		public void ShowAchievements() {
			Social.ShowAchievementsUI();
		}
		public void ReportAchievement(string achievementId, int numCompleted, int numRequired) {
			// Computed as a double percentage, so 2 of 5 reports 40.0.
			Social.ReportProgress(achievementId, (double)numCompleted / numRequired * 100.0, (bool _) => {});
		}
		#endregion
		
		
		private void OnAuthenticated(bool success) {
			authenticated = success;
			if (success) {
				// The handler is subscribed before LoadState, so a load that completes at once is
				// not missed.
				cloudDataStore.LoadCompleted += OnFirstCloudDataLoadComplete;
				cloudDataStore.LoadState();
			}
			else {
				Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = false });
			}
		}
		
		private void OnFirstCloudDataLoadComplete(object sender, EventArgs e) {
			// Unsubscribing makes this a one-shot handler, so later loads do not raise Initialized
			// again.
			cloudDataStore.LoadCompleted -= OnFirstCloudDataLoadComplete;
			Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = true });
		}
		
		private void OnCloudDataUpdated(object sender, EventArgs e) {
			CloudDataChanged(this, EventArgs.Empty);
		}
		
	}
}
