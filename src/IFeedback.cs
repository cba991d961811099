/// <summary>
/// One piece of in-game feedback that can be shown and hidden.
/// </summary>
public interface IFeedback
{
    bool Complete { get; set; }

    /// <summary>
    /// True while no spin may begin until this feedback completes.
    /// </summary>
    bool BlocksSpin { get; }

    void ShowFeedback();

    void HideFeedback(bool immediate = false);

    IFeedback Clone();
}
