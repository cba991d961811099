using System.Collections.Generic;
using System.Linq;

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

    // The default picker is the fallback, so it applies to every spin.
    public virtual bool ShouldUse(ReelSelectionParams selectionParams)
    {
        return true;
    }

    public virtual CardRank[] Pick(ReelSelectionParams selectionParams)
    {
        CardRank[] results = new CardRank[selectionParams.NumColumns];
        for (int column = 0; column < results.Length; column++)
        {
            List<RankWeight> weights = GetWeights(selectionParams, column).ToList();
            double roll = selectionParams.Rng.NextDouble() * weights.Sum(weight => weight.weight);
            int chosen = 0;
            while (chosen < weights.Count - 1 && roll >= weights[chosen].weight)
            {
                roll -= weights[chosen].weight;
                chosen++;
            }
            results[column] = weights[chosen].rank;
        }
        return results;
    }

    public virtual IEnumerable<RankWeight> GetWeights(ReelSelectionParams selectionParams, int index)
    {
        return config.ColumnWeights[index];
    }
}
