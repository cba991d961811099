// Stands in for the Heyzap ad SDK, an ad service: a fetched ad is held in memory and shown at once, played to its end.
using System.Collections.Generic;

public static class HeyzapAds
{
    internal static bool started;

    /// <summary>Starts a session with no ads fetched.</summary>
    public static void Start()
    {
        started = true;
        HZIncentivizedAd.fetched.Clear();
    }
}

public static class HZIncentivizedAd
{
    public delegate void AdDisplayListener(string state, string tag);

    internal static readonly HashSet<string> fetched = new HashSet<string>();
    private static AdDisplayListener listener;

    public static void SetDisplayListener(AdDisplayListener displayListener)
    {
        listener = displayListener;
    }

    public static void Fetch(string tag)
    {
        if (HeyzapAds.started)
        {
            fetched.Add(tag);
        }
    }

    public static bool IsAvailable(string tag)
    {
        return fetched.Contains(tag);
    }

    /// <summary>Plays the tag's ad to its end and uses it up; with none fetched the show fails.</summary>
    public static void Show(string tag)
    {
        if (!fetched.Remove(tag))
        {
            Report("failed", tag);
            return;
        }
        Report("incentivized_result_complete", tag);
        Report("hide", tag);
    }

    private static void Report(string state, string tag)
    {
        if (listener != null)
        {
            listener(state, tag);
        }
    }
}
