/*
 * Text-and-score payload that adds poker prize data. Its own Amount and the base Coins both
 * receive the same amount in the constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PokerHandInGameFeedbackData : TextAndScoreInGameFeedbackData
{
    public PokerHandInGameFeedbackData(int amount, PokerPrizeData pokerData, float multiplier, IEnumerable<GameObject> cards) : base(amount, multiplier, cards)
    {
        this.Amount = amount;
        this.PokerData = pokerData;
    }

    public int Amount
    {
        get;
        set;
    }

    public PokerPrizeData PokerData
    {
        get;
        set;
    }
}
