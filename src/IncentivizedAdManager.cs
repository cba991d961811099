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
            if (_instance == null)
            {
                _instance = new IncentivizedAdManager();
            }

            return _instance;
        }
    }

    public IIncentivizedAdProvider IncentivizedAdProvider { get; set; }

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
        throw new NotImplementedException();
    }

    public void ShowAd(string location)
    {
        throw new NotImplementedException();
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
