/*
 * Connects the game services interface to Game Center through GameCenterManager. Initialize loads
 * the ITunesAliases asset, registers each entry's resource ID as an achievement, and starts
 * authentication. On success it creates an IOSCloudDataStore, passes the store's change events on,
 * and raises Initialized once the store is ready. On failure it raises Initialized with failure.
 * Leaderboard and achievement IDs are translated through the alias asset before they are sent.
 */
using System;

using UnityEngine;


namespace ZenteNix.GameServices
{
	public class IOSPlatform : IGameServicesPlatform
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler CloudDataChanged = delegate {};
		
		
		public IOSPlatform() {}
		
		
		#region IGameServicesPlatform implementation
		
		GameServicesAliasStore aliases;
		
		public bool Ready {
			get;
			private set;
		}
		
		public IPlatformCloudDataStore CloudDataStore {
			get;
			private set;
		}

		public void Initialize() {
			aliases = Resources.Load("GameServices/ITunesAliases") as GameServicesAliasStore;
			if (aliases != null) {
				foreach (GameServicesAliasStore.Entry alias in aliases.Entries) {
					GameCenterManager.registerAchievement(alias.ResourceId);
				}
			}
			else {
				// A missing asset raises a failed Initialized, yet the authentication below still
				// starts.
				Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = false, Error = "Could not find ITunesAliases asset in Resources." });
			}
			
			GameCenterManager.OnAuthFinished += OnGameCenterAuthFinished;
			GameCenterManager.init();
		}
		
		public void ShowLeaderboards() {
			GameCenterManager.showLeaderBoards();
		}
		public void ShowLeaderboard(string leaderboardId) {
			GameCenterManager.showLeaderBoard(aliases.GetAlias(leaderboardId));
		}
		public void ReportScore(string leaderboardId, long score) {
			GameCenterManager.reportScore(score, aliases.GetAlias(leaderboardId));
		}
		public void ReportTime(string leaderboardId, long milliseconds) {
			// Game Center receives whole seconds with the fraction dropped, so 61999 ms reports
			// 61.
			long seconds = (long)(milliseconds / 1000.0);
			GameCenterManager.reportScore(seconds, aliases.GetAlias(leaderboardId));
		}
		public void ShowAchievements() {
			GameCenterManager.showAchievements();
		}
		public void ReportAchievement(string achievementId, int numCompleted, int numRequired) {
			// Progress is a float percentage, so 1 of 3 reports about 33.33.
			GameCenterManager.submitAchievement(((float)numCompleted / numRequired) * 100f, aliases.GetAlias(achievementId));
		}
		#endregion
		
		
		private void OnGameCenterAuthFinished(ISN_Result result) {
			Ready = result.IsSucceeded;
			if (Ready) {
				IOSCloudDataStore dataStore = new IOSCloudDataStore();
				CloudDataStore = dataStore;
				
				dataStore.Initialized += OnDataStoreInitialized;
				// Re-raises the store's change with this platform as the sender.
				dataStore.CloudDataChanged += (sender, e) => CloudDataChanged(this, e);
				dataStore.Initialize();
			}
			else Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = false });
		}
		
		private void OnDataStoreInitialized(object sender, EventArgs e) {
			// Passes plain EventArgs rather than GameServicesInitializedEventArgs, unlike the
			// failure paths.
			Initialized(this, EventArgs.Empty);
		}
	}
}
