using UnityEngine;

public class GoogleAnalyticsSettings : ScriptableObject
{
    private const string googleAnalyticsSettingsAssetName = "GoogleAnalyticsSettings";
    private const string googleAnalyticsSettingsPath = "GoogleAnalytics/Resources";
    private const string googleAnalyticsSettingsAssetExtension = ".asset";
        
    private static GoogleAnalyticsSettings instance;
    
    [SerializeField]
    private bool loggingEnabled;

    [SerializeField]
    private string appName = "APP NAME";

    [SerializeField]
    private string profileId = "PROFILE ID";

    private static GoogleAnalyticsSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(googleAnalyticsSettingsAssetName) as GoogleAnalyticsSettings;
                if (instance == null)
                {
                    // If not found, autocreate the asset object.
                    instance = CreateInstance<GoogleAnalyticsSettings>();
                }
            }
            return instance;
        }
    }

    public static string AppName
    {
        get
        {
            return Instance.appName;
        }
        set
        {
            if (Instance.appName != value)
            {
                Instance.appName = value;
                DirtyEditor();
            }
        }
    }

    public static string ProfileId
    {
        get
        {
            return Instance.profileId;
        }
        set
        {
            if (Instance.profileId != value)
            {
                Instance.profileId = value;
                DirtyEditor();
            }
        }
    }

    public static bool LoggingEnabled
    {
        get
        {
            return Instance.loggingEnabled;
        }
        set
        {
            if (Instance.loggingEnabled != value)
            {
                Instance.loggingEnabled = value;
                DirtyEditor();
            }
        }
    }

    private static void DirtyEditor()
    {
    #if UNITY_EDITOR
        UnityEditor.EditorUtility.SetDirty(Instance);
    #endif
    }
}
