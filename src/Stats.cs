using System.Collections.Generic;
using ZenteNix.Analytics;

/// <summary>
/// Counter-style analytics: each count is an analytics event named by its taxonomy path, its parts
/// joined with "|", carrying the area it was counted in and its value.
/// </summary>
public static class Stats
{
    public static void Count(string area, params string[] taxonomy)
    {
        Count(area, 1f, taxonomy);
    }

    public static void Count(string area, float value, params string[] taxonomy)
    {
        Dictionary<string, object> dataFields = new Dictionary<string, object>();
        dataFields["area"] = area;
        AnalyticsManager.Instance.SendEvent(string.Join("|", taxonomy), value, dataFields);
    }
}
