using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: a card object in each cell, the current level's configuration and the live game
/// state.
/// </summary>
public class BoardManager : MonoBehaviour
{
    public BoardStateManager stateManager;

    public LevelConfigVO CurrentLevelConfig
    {
        get { throw new NotImplementedException(); }
    }

    public IEnumerable<RowColumn> AllCoords()
    {
        throw new NotImplementedException();
    }

    public GameObject GetCardObjectAt(RowColumn coords)
    {
        throw new NotImplementedException();
    }
}
