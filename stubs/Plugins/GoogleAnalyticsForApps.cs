// Stands in for the Google Analytics client for apps, an analytics collector: it records the hits it
// is given and prints them, nothing more.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsForApps
{
    private readonly string client;

    public GoogleAnalyticsForApps(string profileId, string appName, string appVersion)
    {
        client = profileId + " " + appName + " " + appVersion;
        Hits = new List<string>();
    }

    public bool LoggingEnabled { get; set; }
    public List<string> Hits { get; private set; }

    public void TrackSession(bool start)
    {
        Hit("session " + (start ? "start" : "end"));
    }

    public void TrackAppview(string screen)
    {
        Hit("appview " + screen);
    }

    public void TrackCommerceItem(string transactionId, string name, string sku, double price, int quantity, string category, string currency)
    {
        Hit("item " + transactionId + " " + name + " " + sku + " " + price + " x" + quantity + " " + category + " " + currency);
    }

    private void Hit(string hit)
    {
        Hits.Add(hit);
        Debug.Log("Google Analytics hit (" + client + "): " + hit);
    }
}
