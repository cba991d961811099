using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The board: a card object in each cell, the current level's configuration and the live game
/// state. The cards are its children, each knowing its own row and column.
/// </summary>
public class BoardManager : MonoBehaviour
{
    public BoardStateManager stateManager;

    public LevelConfigVO CurrentLevelConfig { get; set; }

    public IEnumerable<RowColumn> AllCoords()
    {
        return Cards().Select(card => new RowColumn { Row = card.Row, Column = card.Column });
    }

    public GameObject GetCardObjectAt(RowColumn coords)
    {
        BoardCardManager found = Cards().FirstOrDefault(card => card.Row == coords.Row && card.Column == coords.Column);
        return found != null ? found.gameObject : null;
    }

    private IEnumerable<BoardCardManager> Cards()
    {
        return GetComponentsInChildren<BoardCardManager>(true).OrderBy(card => card.Row).ThenBy(card => card.Column);
    }
}
