/*
 * A Unity component that publishes itself through the static Instance when it awakes and forwards
 * analytics events to one GoogleAnalyticsForApps client. That client is built lazily from the
 * settings' profile id and app name plus the bundle version. Enabling and disabling the component
 * start and end a session, and callers report scene views and purchases. Each event is logged to
 * the console when the client's logging is on, and sent only when ReportAnalytics allows it.
 */
using System;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    private GoogleAnalyticsForApps __analytics;

    public static GoogleAnalytics Instance { get; private set; }

    public static bool ReportAnalytics
    {
        get
        {
            // True only in a player build that is not a debug build, so editor play mode and
            // development builds send nothing.
            return !Application.isEditor && !Debug.isDebugBuild;
        }
    }

    public GoogleAnalyticsForApps Analytics
    {
        get
        {
            if (__analytics == null)
            {
                // Built on first access, which is normally the OnEnable call, so the settings
                // asset is loaded at that point.
                __analytics = new GoogleAnalyticsForApps(GoogleAnalyticsSettings.ProfileId, GoogleAnalyticsSettings.AppName, CurrentBundleVersion.version);
                __analytics.LoggingEnabled = GoogleAnalyticsSettings.LoggingEnabled;
            }

            return __analytics;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        if (Analytics.LoggingEnabled)
            Debug.Log("Google Analytics: Session started");

        if (ReportAnalytics)
        {
            Analytics.TrackSession(true);
        }
    }
    
    public void ReportSceneView(string sceneName)
    {
        if (Analytics.LoggingEnabled)
            Debug.Log("Google Analytics: Scene [" + sceneName + "] viewed");

        if (ReportAnalytics)
        {
            Analytics.TrackAppview(sceneName);
        }
    }

    public void ReportPurchase(string itemName, string itemSKU, double priceUSD)
    {
        if (Analytics.LoggingEnabled)
            Debug.Log("Google Analytics: Purchase of [" + itemName + "; SKU " + itemSKU + "] for [" + priceUSD + " USD]");

        if (ReportAnalytics)
        {
            // Each call passes a fresh GUID string as the first argument, with a quantity of 1 and
            // the last two arguments null.
            Analytics.TrackCommerceItem(Guid.NewGuid().ToString(), itemName, itemSKU, priceUSD, 1, null, null);
        }
    }

    private void OnDisable()
    {
        if (Analytics.LoggingEnabled)
            Debug.Log("Google Analytics: Session ended");

        if (ReportAnalytics)
        {
            Analytics.TrackSession(false);
        }
    }
}
