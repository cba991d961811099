using System;
using UnityEngine;

/// <summary>
/// Configuration values sent by the server, read with a default for when a key is missing.
/// </summary>
public class RuntimeConfiguration : MonoBehaviour
{
    public string GetValue(string key, string defaultValue)
    {
        throw new NotImplementedException();
    }

    public int GetIntValue(string key, int defaultValue)
    {
        throw new NotImplementedException();
    }

    public bool GetBoolValue(string key, bool defaultValue)
    {
        throw new NotImplementedException();
    }

    public void SetValue(string key, string value)
    {
        throw new NotImplementedException();
    }

    public void RemoveAllValues()
    {
        throw new NotImplementedException();
    }
}
