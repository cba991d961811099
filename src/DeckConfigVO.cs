/// <summary>
/// An empty value class with no members to set or read.
/// </summary>
public class DeckConfigVO
{
}
