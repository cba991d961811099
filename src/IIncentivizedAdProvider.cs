using System;

/// <summary>
/// An ad network behind IncentivizedAdManager.
/// </summary>
public interface IIncentivizedAdProvider
{
    /// <summary>
    /// Raised with IncentivizedAdManager.AdClickedEventArgs.
    /// </summary>
    event EventHandler AdClicked;

    /// <summary>
    /// Raised with IncentivizedAdManager.AdDisplayedEventArgs once a shown ad has ended.
    /// </summary>
    event EventHandler AdDisplayed;

    bool IsAdAvailable(string location, out string adNetwork);

    void ShowAd(string location);
}
