/*
 * Lazily created singleton that passes availability checks and show requests to the installed
 * provider and raises the provider's click and display events again. Setting a new provider
 * unhooks the old one first, so a replaced provider's events stop reaching listeners.
 */
using System;

/// <summary>
/// Rewarded video ads, shown through whichever provider is installed.
/// </summary>
public class IncentivizedAdManager
{
    private static IncentivizedAdManager _instance = null;

    public static IncentivizedAdManager Instance
    {
        get
        {
            // Created on first access and kept for the life of the process.
            if (_instance == null)
            {
                _instance = new IncentivizedAdManager();
            }

            return _instance;
        }
    }

    private IIncentivizedAdProvider provider;

    /// <summary>
    /// The provider's clicks and displays are raised again by the manager, with the manager as sender.
    /// </summary>
    public IIncentivizedAdProvider IncentivizedAdProvider
    {
        get { return provider; }
        set
        {
            // Unsubscribing before the swap stops a replaced provider from raising events through
            // the manager, and setting the same provider again does not subscribe it twice.
            if (provider != null)
            {
                provider.AdClicked -= OnProviderAdClicked;
                provider.AdDisplayed -= OnProviderAdDisplayed;
            }

            provider = value;

            if (provider != null)
            {
                provider.AdClicked += OnProviderAdClicked;
                provider.AdDisplayed += OnProviderAdDisplayed;
            }
        }
    }

    /// <summary>
    /// Raised with AdClickedEventArgs.
    /// </summary>
    public event EventHandler AdClicked;

    /// <summary>
    /// Raised with AdDisplayedEventArgs.
    /// </summary>
    public event EventHandler AdDisplayed;

    public bool IsAdAvailable(string location, out string adNetwork)
    {
        // The availability result and network name come straight from the provider.
        return IncentivizedAdProvider.IsAdAvailable(location, out adNetwork);
    }

    public void ShowAd(string location)
    {
        IncentivizedAdProvider.ShowAd(location);
    }

    private void OnProviderAdClicked(object sender, EventArgs e)
    {
        if (AdClicked != null)
        {
            // The event args pass through unchanged, so listeners can cast them to the nested args
            // types.
            AdClicked(this, e);
        }
    }

    private void OnProviderAdDisplayed(object sender, EventArgs e)
    {
        if (AdDisplayed != null)
        {
            AdDisplayed(this, e);
        }
    }

    public class AdClickedEventArgs : EventArgs
    {
        public string Network { get; set; }
    }

    public class AdDisplayedEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public string Network { get; set; }
    }
}
