using System;

/// <summary>
/// Installed while ads are off, so the ad manager always has a provider.
/// </summary>
public class NullIncentivizedAdProvider : IIncentivizedAdProvider
{
    public NullIncentivizedAdProvider()
    {
    }

    public event EventHandler AdClicked;

    public event EventHandler AdDisplayed;

    public bool IsAdAvailable(string location, out string adNetwork)
    {
        adNetwork = null;
        return false;
    }

    public void ShowAd(string location)
    {
    }
}
