/// <summary>
/// Poker hand kinds: None first, then from one pair up to royal flush.
/// </summary>
public enum PokerHandType
{
    None,
    OnePair,
    TwoPair,
    ThreeOfAKind,
    Straight,
    Flush,
    FullHouse,
    FourOfAKind,
    StraightFlush,
    RoyalFlush
}
