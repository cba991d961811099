/*
 * Feedback payload carrying a coin amount and a callback that turns row/column coordinates into
 * card objects, so cards can be resolved on demand. Both are set only in the constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FullCardInGameFeedbackData : InGameFeedbackData
{
    public delegate IEnumerable<GameObject> CardResolverDelegate(IEnumerable<RowColumn> coords);

    public int Amount { get; private set; }
    public CardResolverDelegate ResolveCards { get; private set; }

    public FullCardInGameFeedbackData(int amount, CardResolverDelegate cardResolver)
    {
        this.Amount = amount;
        this.ResolveCards = cardResolver;
    }
}
