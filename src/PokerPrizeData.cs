/// <summary>
/// Declared with no members; it holds no data.
/// </summary>
public class PokerPrizeData
{
}
