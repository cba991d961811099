/// <summary>
/// A quantity of one type of good, such as coins, granted.
/// </summary>
public class GrantedGood
{
    public const string TYPE_COINS = "coins";

    public string Type { get; set; }
    public int Quantity { get; set; }
}
