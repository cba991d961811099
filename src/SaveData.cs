using System;

/// <summary>
/// The version 1.0 key/value save store, read only while moving old saves to the current format.
/// </summary>
public static class SaveData
{
    public static bool HasKey(string key)
    {
        throw new NotImplementedException();
    }

    public static void DeleteKey(string key)
    {
        throw new NotImplementedException();
    }

    public static int GetInt(string key, int defaultValue, string version)
    {
        throw new NotImplementedException();
    }

    public static bool GetBool(string key, bool defaultValue, string version)
    {
        throw new NotImplementedException();
    }

    public static string GetString(string key, string defaultValue, string version)
    {
        throw new NotImplementedException();
    }
}
