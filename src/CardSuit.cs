/// <summary>
/// The four suits, numbered from zero in the order listed.
/// </summary>
public enum CardSuit
{
    Clubs,
    Diamonds,
    Hearts,
    Spades
}
