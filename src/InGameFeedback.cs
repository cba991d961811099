/// <summary>
/// Holds the FeedbackType enum, naming each kind of in-game feedback.
/// </summary>
public class InGameFeedback
{
    public enum FeedbackType
    {
        None,
        SingleMatch,
        SlotMatch,
        LineClear,
        Pattern,
        FullCard,
        PokerHand,
        Message,
        NoCoins,
        SpinReveal,
        SpinToken,
        Win
    }
}
