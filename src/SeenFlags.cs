using System;
using UnityEngine;

/// <summary>
/// Flags the player has seen, each with the time it was last seen in UTC ticks.
/// </summary>
public class SeenFlags : MonoBehaviour
{
    public bool HasSeen(string flag)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// UTC ticks of the last sighting, or -1 when the flag was never seen.
    /// </summary>
    public long LastSeen(string flag)
    {
        throw new NotImplementedException();
    }

    public void MarkSeen(string flag, int count = 1, DateTime time = default(DateTime))
    {
        throw new NotImplementedException();
    }

    public void ClearSeen(string flag)
    {
        throw new NotImplementedException();
    }
}
