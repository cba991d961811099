/*
 * Payload for pattern feedback: a coin amount, the cards involved and a hot-mode flag. All are
 * assigned through properties after parameterless construction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatternInGameFeedbackData : InGameFeedbackData
{

    public int Amount
    {
        get;
        set;
    }

    public IEnumerable<GameObject> Cards
    {
        get;
        set;
    }

    public bool ActivateHotMode
    {
        get;
        set;
    }

    public PatternInGameFeedbackData() : base()
    {
    }
}
