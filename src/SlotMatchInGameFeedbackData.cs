/*
 * Payload listing the matched card objects and coins for a slot match. The list is stored as
 * given, not copied.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotMatchInGameFeedbackData : InGameFeedbackData
{
    public List<GameObject> Cards
    {
        get;
        set;
    }
    public int Coins
    {
        get;
        set;
    }

    public SlotMatchInGameFeedbackData(List<GameObject> cards, int coins)
    {
        this.Cards = cards;
        this.Coins = coins;
    }
}
