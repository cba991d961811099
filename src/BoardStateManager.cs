/// <summary>
/// Holds the live state of the game on the board.
/// </summary>
public class BoardStateManager
{
    public GameState State { get; set; }
}
