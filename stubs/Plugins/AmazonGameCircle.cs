// Stands in for the Amazon GameCircle plugin: sign-in, leaderboards, achievements and Whispersync.
using System;
using System.Collections.Generic;
using System.IO;

using AmplitudeNS.MiniJSON;
using UnityEngine;

/// <summary>
/// The service is ready once signed in, which needs the network.
/// </summary>
public static class AGSClient
{
    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    private static bool ready;

    public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
    {
        AGSWhispersyncClient.Start();
        ready = Application.internetReachability != NetworkReachability.NotReachable;
        if (ready && ServiceReadyEvent != null)
        {
            ServiceReadyEvent();
        }
        else if (!ready && ServiceNotReadyEvent != null)
        {
            ServiceNotReadyEvent("Cannot sign in to GameCircle: the network is not reachable.");
        }
    }

    public static bool IsServiceReady()
    {
        return ready;
    }
}

/// <summary>
/// Keeps the last score submitted to each leaderboard.
/// </summary>
public static class AGSLeaderboardsClient
{
    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

    public static void ShowLeaderboardsOverlay()
    {
        Debug.Log("GameCircle: showing the leaderboards overlay");
    }

    public static void SubmitScore(string leaderboardId, long score)
    {
        if (AGSClient.IsServiceReady())
        {
            Scores[leaderboardId] = score;
        }
    }
}

/// <summary>
/// Keeps the last progress reported for each achievement.
/// </summary>
public static class AGSAchievementsClient
{
    public static readonly Dictionary<string, float> Progress = new Dictionary<string, float>();

    public static void ShowAchievementsOverlay()
    {
        Debug.Log("GameCircle: showing the achievements overlay");
    }

    /// <summary>
    /// Progress is a percentage, 0 to 100.
    /// </summary>
    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
        if (AGSClient.IsServiceReady())
        {
            Progress[achievementId] = progress;
        }
    }
}

/// <summary>
/// The cloud is the file Whispersync.json under persistentDataPath. Each run's game data starts
/// empty; values set go to the cloud at once, and Synchronize brings the cloud's values into the
/// game data.
/// </summary>
public static class AGSWhispersyncClient
{
    public static event Action OnNewCloudDataEvent;
    public static event Action OnFirstSynchronizeEvent;
    public static event Action OnAlreadySynchronizedEvent;
    public static event Action OnSyncFailedEvent;

    private static AGSGameDataMap gameData = new AGSGameDataMap();
    private static bool synchronized;

    internal static void Start()
    {
        gameData = new AGSGameDataMap();
        synchronized = false;
    }

    public static AGSGameDataMap GetGameData()
    {
        return gameData;
    }

    public static void Synchronize()
    {
        if (!AGSClient.IsServiceReady())
        {
            Raise(OnSyncFailedEvent);
            return;
        }
        bool first = !synchronized;
        synchronized = true;
        bool changed = false;
        foreach (KeyValuePair<string, object> entry in ReadCloud())
        {
            object local;
            if (!gameData.values.TryGetValue(entry.Key, out local) || !Equals(local, entry.Value))
            {
                gameData.values[entry.Key] = entry.Value;
                changed = true;
            }
        }
        if (changed)
        {
            Raise(OnNewCloudDataEvent);
        }
        if (first)
        {
            Raise(changed ? OnFirstSynchronizeEvent : OnAlreadySynchronizedEvent);
        }
    }

    private static void Raise(Action handlers)
    {
        if (handlers != null)
        {
            handlers();
        }
    }

    private static string CloudPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Whispersync.json"); }
    }

    private static Dictionary<string, object> ReadCloud()
    {
        return File.Exists(CloudPath) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(CloudPath)) : new Dictionary<string, object>();
    }

    internal static void Upload(string name, object value)
    {
        Dictionary<string, object> cloud = ReadCloud();
        cloud[name] = value;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(CloudPath, Json.Serialize(cloud));
    }
}

/// <summary>
/// The game's Whispersync data: strings and numbers by name, the latest value set winning.
/// </summary>
public class AGSGameDataMap
{
    internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public AGSSyncableString GetLatestString(string name)
    {
        return new AGSSyncableString(this, name);
    }

    public AGSSyncableNumber GetLatestNumber(string name)
    {
        return new AGSSyncableNumber(this, name);
    }

    internal void Set(string name, object value)
    {
        values[name] = value;
        AGSWhispersyncClient.Upload(name, value);
    }
}

/// <summary>
/// One named value of the game data.
/// </summary>
public abstract class AGSSyncable
{
    private readonly AGSGameDataMap map;
    private readonly string name;

    internal AGSSyncable(AGSGameDataMap map, string name)
    {
        this.map = map;
        this.name = name;
    }

    public bool IsSet()
    {
        return map.values.ContainsKey(name);
    }

    protected object Value
    {
        get { return IsSet() ? map.values[name] : null; }
        set { map.Set(name, value); }
    }
}

public class AGSSyncableString : AGSSyncable
{
    internal AGSSyncableString(AGSGameDataMap map, string name) : base(map, name)
    {
    }

    public string GetValue()
    {
        return Value as string;
    }

    public void Set(string value)
    {
        Value = value;
    }
}

/// <summary>
/// Numbers are kept as doubles, as JSON keeps them.
/// </summary>
public class AGSSyncableNumber : AGSSyncable
{
    internal AGSSyncableNumber(AGSGameDataMap map, string name) : base(map, name)
    {
    }

    public int AsInt()
    {
        return (int)Convert.ToDouble(Value);
    }

    public float AsFloat()
    {
        return (float)Convert.ToDouble(Value);
    }

    public void Set(int value)
    {
        Value = (double)value;
    }

    public void Set(float value)
    {
        Value = (double)value;
    }
}
