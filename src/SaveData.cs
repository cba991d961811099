using UnityEngine;

/// <summary>
/// The version 1.0 key/value save store, read only while moving old saves to the current format.
/// Version 1.0 kept each value under its own PlayerPrefs key, bools as the ints 1 and 0.
/// </summary>
public static class SaveData
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static int GetInt(string key, int defaultValue, string version)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static bool GetBool(string key, bool defaultValue, string version)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static string GetString(string key, string defaultValue, string version)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }
}
