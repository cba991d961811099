/*
 * Connects the game services interface to Amazon's AGS client SDK. Initialize subscribes to the
 * service ready and not-ready events, then starts the client. When the service is ready, the
 * handler wraps the synchronized game data in the cloud data store, subscribes to new-data and
 * sync events, and starts a synchronize. The first sync outcome raises Initialized with success,
 * while a not-ready event raises it with failure. Ready turns false after Dispose, which detaches
 * every handler once.
 */
using System;
using UnityEngine;


namespace ZenteNix.GameServices
{
	public class AmazonPlatform : IDisposable, IGameServicesPlatform
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler CloudDataChanged = delegate {};
		
		
		public AmazonPlatform() {
		}
		
		
		#region IGameServicesPlatform implementation
		
		public bool Ready {
			get { return !disposed && AGSClient.IsServiceReady(); }
		}
		
		public IPlatformCloudDataStore CloudDataStore { get; private set; }
		
		public void Initialize() {
			AGSClient.ServiceReadyEvent += OnServiceReady;
			AGSClient.ServiceNotReadyEvent += OnServiceNotReady;
			
			AGSClient.Init(false, true, true);
		}
		
		public void ShowLeaderboards() {
			AGSLeaderboardsClient.ShowLeaderboardsOverlay();
		}
		/// <summary>
		/// The leaderboard ID is ignored, and the overlay for all leaderboards opens instead.
		/// </summary>
		public void ShowLeaderboard(string leaderboardId) {
			ShowLeaderboards();
		}
		public void ReportScore(string leaderboardId, long score) {
			AGSLeaderboardsClient.SubmitScore(leaderboardId, score);
		}
		public void ReportTime(string leaderboardId, long milliseconds) {
			// Times are submitted as a raw millisecond count, the same way as scores.
			AGSLeaderboardsClient.SubmitScore(leaderboardId, milliseconds);
		}
		public void ShowAchievements() {
			AGSAchievementsClient.ShowAchievementsOverlay();
		}
		public void ReportAchievement(string achievementId, int numCompleted, int numRequired) {
			// The cast to float comes before the division, so 3 of 4 gives 0.75 × 100 = 75 rather
			// than integer 0.
			AGSAchievementsClient.UpdateAchievementProgress(achievementId, ((float)numCompleted / numRequired) * 100);
		}
		
		#endregion
		
		
		private void OnServiceReady() {
			AGSClient.ServiceReadyEvent -= OnServiceReady;
			AGSClient.ServiceNotReadyEvent -= OnServiceNotReady;
			// CloudDataStore stays null until this handler runs.
			CloudDataStore = new AmazonCloudDataStore() { DataMap = AGSWhispersyncClient.GetGameData() };
			
			AGSWhispersyncClient.OnNewCloudDataEvent += OnNewCloudData;
			// First sync, already synchronized and sync failure all lead to the same handler, so
			// each of them completes initialization with success.
			AGSWhispersyncClient.OnFirstSynchronizeEvent += OnInitialSynchronizeComplete;
			AGSWhispersyncClient.OnAlreadySynchronizedEvent += OnInitialSynchronizeComplete;
			AGSWhispersyncClient.OnSyncFailedEvent += OnInitialSynchronizeComplete;
			
			AGSWhispersyncClient.Synchronize();
		}

		private void OnServiceNotReady(string error) {
			// Only the not-ready handler is removed, so the ready handler stays attached and a
			// later ready event can still build the store.
			AGSClient.ServiceNotReadyEvent -= OnServiceNotReady;
			Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = false, Error = error });
		}
		
		private void OnInitialSynchronizeComplete() {
			// Detaching all three handlers means only the first sync outcome raises Initialized.
			AGSWhispersyncClient.OnFirstSynchronizeEvent -= OnInitialSynchronizeComplete;
			AGSWhispersyncClient.OnAlreadySynchronizedEvent -= OnInitialSynchronizeComplete;
			AGSWhispersyncClient.OnSyncFailedEvent -= OnInitialSynchronizeComplete;
			
			Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = true });
		}
		
		private void OnNewCloudData() {
			CloudDataChanged(this, EventArgs.Empty);
		}
		
		
		private bool disposed = false;
		
		
		public void Dispose() {
			// The flag makes repeated Dispose calls do nothing.
			if (!disposed) {
				disposed = true;
				// The ready and sync handlers are removed too, in case they have not fired yet.
				AGSWhispersyncClient.OnNewCloudDataEvent -= OnNewCloudData;
				AGSClient.ServiceReadyEvent -= OnServiceReady;
				AGSClient.ServiceNotReadyEvent -= OnServiceNotReady;
				AGSWhispersyncClient.OnFirstSynchronizeEvent -= OnInitialSynchronizeComplete;
				AGSWhispersyncClient.OnAlreadySynchronizedEvent -= OnInitialSynchronizeComplete;
				AGSWhispersyncClient.OnSyncFailedEvent -= OnInitialSynchronizeComplete;
			}
		}	
		
	}
}
