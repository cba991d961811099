/*
 * Provides a game services platform that does nothing. Ready is always false, Initialize reports
 * success at once, and every leaderboard and achievement call is empty. Its cloud data store keeps
 * nothing: getters return the caller's default and setters discard the value.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace ZenteNix.GameServices
{
	public class NullGameServicesPlatform : IGameServicesPlatform
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler CloudDataChanged = delegate {};
		
		
		public NullGameServicesPlatform() {}
		
		
		#region IGameServicesPlatform implementation
		
		public bool Ready {
			get { return false; }
		}
		
		private NullPlatformCloudDataStore cloudDataStore = new NullPlatformCloudDataStore();
		
		public IPlatformCloudDataStore CloudDataStore {
			get { return cloudDataStore; }
		}
		
		public void Initialize() {
			// Initialized is raised inside Initialize itself, so handlers must be attached before
			// this is called.
			Initialized(this, new GameServicesInitializedEventArgs() { Succeeded = true });
		}

		public void ShowLeaderboards() {}
		public void ShowLeaderboard(string leaderboardId) {}
		public void ReportScore(string leaderboardId, long score) {}
		public void ReportTime(string leaderboardId, long milliseconds) {}
		public void ShowAchievements() {}
		public void ReportAchievement(string achievementId, int numCompleted, int numRequired) {}
		#endregion
		
	}
	
	public class NullPlatformCloudDataStore : IPlatformCloudDataStore
	{
		public NullPlatformCloudDataStore() {}
		
		/// <summary>
		/// Every getter ignores the key and returns the default, so values given to the setters are
		/// never read back.
		/// </summary>
		public string GetString(string key, string defaultValue) {
			return defaultValue;
		}
		public void SetString(string key, string value) {}
		public int GetInt(string key, int defaultValue) {
			return defaultValue;
		}
		public void SetInt(string key, int value) {}
		public float GetFloat(string key, float defaultValue) {
			return defaultValue;
		}
		public void SetFloat(string key, float value) {}
	}
	
}
