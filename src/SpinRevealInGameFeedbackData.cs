/*
 * Payload for a spin reveal: spin manager, adjusted spin count and delay, all set after
 * construction.
 */
using UnityEngine;

public class SpinRevealInGameFeedbackData : InGameFeedbackData
{
    public SpinManager SpinManager
    {
        get;
        set;
    }

    public int NewAdjustedSpins
    {
        get;
        set;
    }

    public float Delay
    {
        get;
        set;
    }
}
