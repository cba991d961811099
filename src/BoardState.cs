using System.Linq;
using System.Runtime.Serialization;

/// <summary>
/// The cards on the board, indexed [column][row].
/// </summary>
[DataContract]
public class BoardState
{
    [DataMember]
    public CardState[][] BoardCards { get; set; }

    public BoardState Clone()
    {
        return new BoardState
        {
            BoardCards = BoardCards == null ? null : BoardCards.Select(column => column.Select(card => card.Clone()).ToArray()).ToArray()
        };
    }
}
