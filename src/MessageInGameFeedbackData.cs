/*
 * Spinner payload that adds a text message; holdTime defaults to -1, as in its base.
 */
using UnityEngine;

public class MessageInGameFeedbackData : SpinnerInGameFeedbackData
{
    public MessageInGameFeedbackData(string message, float holdTime = -1f) : base(holdTime)
    {
        this.message = message;
    }

    public string message
    {
        get;
        set;
    }
}
