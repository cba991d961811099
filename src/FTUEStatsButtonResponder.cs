using UnityEngine;

/// <summary>
/// Attach to ui buttons to record FTUE Stat when button clicked
/// </summary>
public class FTUEStatsButtonResponder : ButtonResponder
{
    public string StatKey; // Key to set in FTUE

    protected override void OnButtonClick()
    {
        // A null or empty StatKey is passed through unchanged.
        PlayerSingleton.Get<FTUE>().RecordStat(StatKey);
        base.OnButtonClick();
    }
}
