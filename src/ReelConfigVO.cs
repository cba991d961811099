/// <summary>
/// The rank weights of each reel, indexed by column.
/// </summary>
public class ReelConfigVO
{
    public RankWeight[][] ColumnWeights { get; set; }
}
