/*
 * Payload with coins, multiplier and cards for text-and-score feedback, all set by the
 * constructor. The card sequence is stored as given, so a lazy sequence is re-enumerated each time
 * it is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextAndScoreInGameFeedbackData : InGameFeedbackData
{
    public int Coins
    {
        get;
        set;
    }
    public float Multiplier
    {
        get;
        set;
    }
    public IEnumerable<GameObject> Cards
    {
        get;
        set;
    }

    public TextAndScoreInGameFeedbackData(int coins, float multiplier, IEnumerable<GameObject> cards)
    {
        this.Coins = coins;
        this.Multiplier = multiplier;
        this.Cards = cards;
    }
}
