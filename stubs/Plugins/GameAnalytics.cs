// Stands in for the GameAnalytics SDK, an analytics collector.
using System;

using UnityEngine;

public static class GA
{
    private static GA_Settings _settings = null;

    public static GA_Settings SettingsGA
    {
        get
        {
            if (_settings == null)
            {
                _settings = new GA_Settings();
            }

            return _settings;
        }
    }
}

public class GA_Settings
{
    public string Build { get; set; }

    public void SetCustomUserID(string customUserId)
    {
        throw new NotImplementedException();
    }

    public void SetCustomArea(string customArea)
    {
        throw new NotImplementedException();
    }
}

public class GA_SystemTracker : MonoBehaviour
{
}
