// Stands in for the GameAnalytics SDK, an analytics collector: it keeps and prints what it is given.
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
    public string CustomUserID { get; private set; }
    public string CustomArea { get; private set; }

    public void SetCustomUserID(string customUserId)
    {
        CustomUserID = customUserId;
        Debug.Log("GameAnalytics: custom user id " + customUserId);
    }

    public void SetCustomArea(string customArea)
    {
        CustomArea = customArea;
        Debug.Log("GameAnalytics: custom area " + customArea);
    }
}

public class GA_SystemTracker : MonoBehaviour
{
    /// <summary>
    /// Start only logs these details in this stub, while the real tracker reports the system and
    /// device details to GameAnalytics.
    /// </summary>
    private void Start()
    {
        GA_Settings settings = GA.SettingsGA;
        Debug.Log("GameAnalytics: system tracked (build " + settings.Build + ", user " + settings.CustomUserID + ", area " + settings.CustomArea
            + ", " + Application.platform + ", " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem + ")");
    }
}
