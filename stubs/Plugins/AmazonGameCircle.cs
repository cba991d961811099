// Stands in for the Amazon GameCircle plugin: sign-in, leaderboards, achievements and Whispersync.
using System;

public static class AGSClient
{
    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
    {
        throw new NotImplementedException();
    }

    public static bool IsServiceReady()
    {
        throw new NotImplementedException();
    }
}

public static class AGSLeaderboardsClient
{
    public static void ShowLeaderboardsOverlay()
    {
        throw new NotImplementedException();
    }

    public static void SubmitScore(string leaderboardId, long score)
    {
        throw new NotImplementedException();
    }
}

public static class AGSAchievementsClient
{
    public static void ShowAchievementsOverlay()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Progress is a percentage, 0 to 100.
    /// </summary>
    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
        throw new NotImplementedException();
    }
}

public static class AGSWhispersyncClient
{
    public static event Action OnNewCloudDataEvent;
    public static event Action OnFirstSynchronizeEvent;
    public static event Action OnAlreadySynchronizedEvent;
    public static event Action OnSyncFailedEvent;

    public static AGSGameDataMap GetGameData()
    {
        throw new NotImplementedException();
    }

    public static void Synchronize()
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// The game's Whispersync data.
/// </summary>
public class AGSGameDataMap
{
}
