/*
 * Base for spinner payloads; HoldTime is -1 when no value is given.
 */
using UnityEngine;

public class SpinnerInGameFeedbackData : InGameFeedbackData
{
    public float HoldTime
    {
        get;
        set;
    }

    public SpinnerInGameFeedbackData(float holdTime = -1f)
    {
        this.HoldTime = holdTime;
    }
}
