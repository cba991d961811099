/*
 * Payload for a win: unused spin count and amount, plus the spin manager, all set after
 * construction.
 */
using UnityEngine;

public class WinInGameFeedbackData : InGameFeedbackData
{
    public int UnusedSpins
    {
        get;
        set;
    }

    public int UnusedSpinAmount
    {
        get;
        set;
    }
    public SpinManager SpinManager;

    public WinInGameFeedbackData() : base()
    {
    }
}
