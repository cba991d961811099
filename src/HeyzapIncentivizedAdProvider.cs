/*
 * Adapts Heyzap's rewarded-video calls to the ad provider interface and reports every ad under the
 * network name in Network. The listener set in the constructor turns Heyzap's state strings into
 * the interface's click and display events.
 */
using System;

/// <summary>
/// Rewarded video through Heyzap, one ad tag per location; a location's ad is fetched when it is
/// asked for, and again after each one shown.
/// </summary>
public class HeyzapIncentivizedAdProvider : IIncentivizedAdProvider
{
    private const string Network = "heyzap";

    public HeyzapIncentivizedAdProvider()
    {
        HZIncentivizedAd.SetDisplayListener(OnAdState);
    }

    public event EventHandler AdClicked;

    public event EventHandler AdDisplayed;

    public bool IsAdAvailable(string location, out string adNetwork)
    {
        adNetwork = Network;
        bool available = HZIncentivizedAd.IsAvailable(location);

        // An unavailable location starts a fetch, so a later check may succeed.
        if (!available)
        {
            HZIncentivizedAd.Fetch(location);
        }

        return available;
    }

    public void ShowAd(string location)
    {
        HZIncentivizedAd.Show(location);
    }

    private void OnAdState(string state, string tag)
    {
        if (state == "click" && AdClicked != null)
        {
            AdClicked(this, new IncentivizedAdManager.AdClickedEventArgs { Network = Network });
        }
        else if (state == "incentivized_result_complete" || state == "incentivized_result_incomplete" || state == "failed")
        {
            if (AdDisplayed != null)
            {
                AdDisplayed(this, new IncentivizedAdManager.AdDisplayedEventArgs { Success = state == "incentivized_result_complete", Network = Network });
            }
        }
        else if (state == "hide")
        {
            // Hiding is the point where the next ad for that tag is requested.
            HZIncentivizedAd.Fetch(tag);
        }
    }
}
