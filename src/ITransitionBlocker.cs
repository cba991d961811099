/// <summary>
/// Holds a screen transition phase from BeginBlocking until FinishedBlocking is true.
/// </summary>
public interface ITransitionBlocker
{
    bool FinishedBlocking { get; }

    void BeginBlocking();
}
