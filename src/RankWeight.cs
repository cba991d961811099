/// <summary>
/// How likely a reel is to land on a rank.
/// </summary>
public class RankWeight
{
    public CardRank rank;
    public float weight;
}
