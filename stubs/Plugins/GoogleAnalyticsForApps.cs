// Stands in for the Google Analytics client for apps, an analytics collector.
using System;

public class GoogleAnalyticsForApps
{
    public GoogleAnalyticsForApps(string profileId, string appName, string appVersion)
    {
        throw new NotImplementedException();
    }

    public bool LoggingEnabled { get; set; }

    public void TrackSession(bool start)
    {
        throw new NotImplementedException();
    }

    public void TrackAppview(string screen)
    {
        throw new NotImplementedException();
    }

    public void TrackCommerceItem(string transactionId, string name, string sku, double price, int quantity, string category, string currency)
    {
        throw new NotImplementedException();
    }
}
