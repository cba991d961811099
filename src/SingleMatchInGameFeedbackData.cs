/*
 * Payload for single-match feedback: card, coins, multiplier and three flags that start true.
 * Clone copies the flags and shares the card reference. UseAsRepeat clears all three flags, so a
 * replay shows no coin amount, awards no partial multipliers and doesn't use the card.
 */
using UnityEngine;

public class SingleMatchInGameFeedbackData : InGameFeedbackData
{
    public BoardCardManager Card
    {
        get;
        set;
    }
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
    public bool ShowCoinAmount
    {
        get;
        set;
    }
    public bool AwardPartialMultipliers
    {
        get;
        set;
    }
    public bool UseCard
    {
        get;
        set;
    }

    public SingleMatchInGameFeedbackData(BoardCardManager card, int coins, float multiplier)
    {
        this.Card = card;
        this.Coins = coins;
        this.Multiplier = multiplier;
        this.ShowCoinAmount = true;
        this.AwardPartialMultipliers = true;
        this.UseCard = true;
    }

    override public InGameFeedbackData Clone()
    {
        return new SingleMatchInGameFeedbackData(this.Card, this.Coins, this.Multiplier) {
            ShowCoinAmount = this.ShowCoinAmount,
            AwardPartialMultipliers = this.AwardPartialMultipliers,
            UseCard = this.UseCard
        };
    }

    override public void UseAsRepeat()
    {
        base.UseAsRepeat ();
        this.ShowCoinAmount = false;
        this.AwardPartialMultipliers = false;
        this.UseCard = false;
    }
}
