/// <summary>
/// Declared with no members; it holds no state and has no behaviour.
/// </summary>
public class PokerHandEvaluator
{
}
