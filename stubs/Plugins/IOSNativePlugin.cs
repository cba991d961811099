// Stands in for the iOS native plugin: Game Center and iCloud key/value storage.
using System;

public class ISN_Result
{
    public bool IsSucceeded { get; set; }
}

public class iCloudData
{
    public string stringValue { get; set; }
}

public class iCloudManager
{
    private static iCloudManager _instance = null;

    public static iCloudManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new iCloudManager();
            }

            return _instance;
        }
    }

    public Action<ISN_Result> OnCloundInitAction { get; set; }
    public Action OnCloundDataChangedAction { get; set; }
    public Action<iCloudData> OnCloudDataReceivedAction { get; set; }

    public void init()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The value arrives through OnCloudDataReceivedAction.
    /// </summary>
    public void requestDataForKey(string key)
    {
        throw new NotImplementedException();
    }

    public void setString(string key, string value)
    {
        throw new NotImplementedException();
    }
}

public static class GameCenterManager
{
    public static Action<ISN_Result> OnAuthFinished { get; set; }

    public static void init()
    {
        throw new NotImplementedException();
    }

    public static void registerAchievement(string achievementId)
    {
        throw new NotImplementedException();
    }

    public static void showLeaderBoards()
    {
        throw new NotImplementedException();
    }

    public static void showLeaderBoard(string leaderboardId)
    {
        throw new NotImplementedException();
    }

    public static void reportScore(long score, string leaderboardId)
    {
        throw new NotImplementedException();
    }

    public static void showAchievements()
    {
        throw new NotImplementedException();
    }

    public static void submitAchievement(float percent, string achievementId)
    {
        throw new NotImplementedException();
    }
}
