using System;
using System.Collections.Generic;

/// <summary>
/// Picks the ranks the slot reels land on, one per column, by weighted chance.
/// </summary>
public class DefaultReelsPicker
{
    private ReelConfigVO config;

    public DefaultReelsPicker(ReelConfigVO config)
    {
        this.config = config;
    }

    public virtual bool ShouldUse(ReelSelectionParams selectionParams)
    {
        throw new NotImplementedException();
    }

    public virtual CardRank[] Pick(ReelSelectionParams selectionParams)
    {
        throw new NotImplementedException();
    }

    public virtual IEnumerable<RankWeight> GetWeights(ReelSelectionParams selectionParams, int index)
    {
        throw new NotImplementedException();
    }
}
