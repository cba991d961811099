using System;
using UnityEngine;

/// <summary>
/// Tracks the first-time user experience: which tutorial steps are ready and complete.
/// </summary>
public class FTUE : MonoBehaviour
{
    /// <summary>
    /// The prepared game a new player starts with.
    /// </summary>
    public GameState FirstPlayState;

    public bool StepIsComplete(FTUEStep step)
    {
        throw new NotImplementedException();
    }

    public bool StepIsReady(FTUEStep step)
    {
        throw new NotImplementedException();
    }

    public void MarkAsComplete(FTUEStep step, bool save)
    {
        throw new NotImplementedException();
    }

    public void RecordStat(string key)
    {
        throw new NotImplementedException();
    }
}
