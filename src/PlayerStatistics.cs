using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatistics : MonoBehaviour
{
    /// <summary>
    /// Seconds since the Unix epoch.
    /// </summary>
    public long InstallDateUnix { get; private set; }

    public List<DateTime> DaysPlayed { get; private set; }
}
