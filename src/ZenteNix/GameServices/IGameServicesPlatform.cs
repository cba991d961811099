/*
 * The contract each game services backend implements. GameServices uses one, chosen by device
 * unless set beforehand, and relays its Initialized event after calling Initialize. Scores and
 * times are reported as longs, and achievements as completed and required counts.
 */
using System;


namespace ZenteNix.GameServices
{
	/// <summary>
	/// Leaderboards, achievements and cloud data on one platform.
	/// </summary>
	public interface IGameServicesPlatform
	{
		event EventHandler Initialized;
		event EventHandler CloudDataChanged;
		
		bool Ready { get; }
		
		IPlatformCloudDataStore CloudDataStore { get; }
		
		void Initialize();
		
		void ShowLeaderboards();
		void ShowLeaderboard(string leaderboardId);
		void ReportScore(string leaderboardId, long score);
		void ReportTime(string leaderboardId, long milliseconds);
		void ShowAchievements();
		void ReportAchievement(string achievementId, int numCompleted, int numRequired);
	}
}
