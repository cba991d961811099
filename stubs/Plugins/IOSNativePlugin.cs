// Stands in for the iOS native plugin: Game Center and iCloud key/value storage.
using System;
using System.Collections.Generic;
using System.IO;

using AmplitudeNS.MiniJSON;
using UnityEngine;

public class ISN_Result
{
    public bool IsSucceeded { get; set; }
}

public class iCloudData
{
    public string stringValue { get; set; }
}

/// <summary>
/// The iCloud key/value store is the file iCloud.json under persistentDataPath; it opens while
/// the network is reachable.
/// </summary>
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

    private static string StorePath
    {
        get { return Path.Combine(Application.persistentDataPath, "iCloud.json"); }
    }

    private static Dictionary<string, object> ReadStore()
    {
        return File.Exists(StorePath) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(StorePath)) : new Dictionary<string, object>();
    }

    public void init()
    {
        if (OnCloundInitAction != null)
        {
            OnCloundInitAction(new ISN_Result { IsSucceeded = Application.internetReachability != NetworkReachability.NotReachable });
        }
    }

    /// <summary>
    /// The value arrives through OnCloudDataReceivedAction; a key never set gives a null value.
    /// </summary>
    public void requestDataForKey(string key)
    {
        object value;
        ReadStore().TryGetValue(key, out value);
        if (OnCloudDataReceivedAction != null)
        {
            OnCloudDataReceivedAction(new iCloudData { stringValue = value as string });
        }
    }

    public void setString(string key, string value)
    {
        Dictionary<string, object> store = ReadStore();
        store[key] = value;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(StorePath, Json.Serialize(store));
    }
}

/// <summary>
/// Signs in while the network is reachable; keeps the last score reported to each leaderboard and
/// the progress of each registered or submitted achievement.
/// </summary>
public static class GameCenterManager
{
    public static Action<ISN_Result> OnAuthFinished { get; set; }

    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

    private static bool authenticated;

    public static void init()
    {
        authenticated = Application.internetReachability != NetworkReachability.NotReachable;
        if (OnAuthFinished != null)
        {
            OnAuthFinished(new ISN_Result { IsSucceeded = authenticated });
        }
    }

    public static void registerAchievement(string achievementId)
    {
        if (!Achievements.ContainsKey(achievementId))
        {
            Achievements[achievementId] = 0f;
        }
    }

    public static void showLeaderBoards()
    {
        Debug.Log("Game Center: showing all leaderboards");
    }

    public static void showLeaderBoard(string leaderboardId)
    {
        Debug.Log("Game Center: showing leaderboard " + leaderboardId);
    }

    public static void reportScore(long score, string leaderboardId)
    {
        if (authenticated)
        {
            Scores[leaderboardId] = score;
        }
    }

    public static void showAchievements()
    {
        Debug.Log("Game Center: showing achievements");
    }

    public static void submitAchievement(float percent, string achievementId)
    {
        if (authenticated)
        {
            Achievements[achievementId] = percent;
        }
    }
}
