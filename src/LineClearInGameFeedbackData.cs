/*
 * Payload for line-clear feedback: the coin amount, multiplier, cleared card and lines, plus three
 * display flags that start true. UseAsRepeat turns all three flags off, so a cloned copy can be
 * replayed without showing the coin amount, awarding partial multipliers or highlighting slots
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineClearInGameFeedbackData : InGameFeedbackData
{
    public int amount
    {
        get;
        set;
    }

    public float Multiplier
    {
        get;
        set;
    }

    public GameObject clearedCard
    {
        get;
        set;
    }

    public List<ClearedLine> clearedLines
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

    public bool HighlightSlots 
    {
        get;
        set;
    }

    public LineClearInGameFeedbackData(int amount, float multiplier, GameObject clearedCard, List<ClearedLine> clearedLines)
    {
        this.amount = amount;
        this.Multiplier = multiplier;
        this.clearedCard = clearedCard;
        this.clearedLines = clearedLines;
        this.ShowCoinAmount = true;
        this.AwardPartialMultipliers = true;
        this.HighlightSlots = true;
    }

    override public InGameFeedbackData Clone()
    {
        // The clone shares the same card object and cleared-lines list; only the numbers and flags
        // are copied as values.
        return new LineClearInGameFeedbackData (this.amount, this.Multiplier, this.clearedCard, this.clearedLines) {
            ShowCoinAmount = this.ShowCoinAmount,
            AwardPartialMultipliers = this.AwardPartialMultipliers,
            HighlightSlots = this.HighlightSlots
        };
    }

    override public void UseAsRepeat()
    {
        base.UseAsRepeat ();
        this.ShowCoinAmount = false;
        this.AwardPartialMultipliers = false;
        this.HighlightSlots = false;
    }
}
