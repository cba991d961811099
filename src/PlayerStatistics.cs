using System;
using System.Collections.Generic;

/// <summary>
/// When the game was installed and the UTC dates on which it was played.
/// </summary>
public class PlayerStatistics : GameSerializableComponent
{
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public PlayerStatistics()
    {
        DaysPlayed = new List<DateTime>();
    }

    public override string SerializationKey
    {
        get { return "statistics"; }
    }

    /// <summary>
    /// Seconds since the Unix epoch.
    /// </summary>
    public long InstallDateUnix { get; private set; }

    /// <summary>
    /// Bare UTC dates, oldest first.
    /// </summary>
    public List<DateTime> DaysPlayed { get; private set; }

    public override Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serialized = new Dictionary<string, object>();
        serialized["InstallDateUnix"] = InstallDateUnix;
        serialized["DaysPlayed"] = DaysPlayed.ConvertAll(day => (object)day.Ticks);
        return serialized;
    }

    /// <summary>
    /// Loading is the start of a run: the first run sets the install date, and each run adds
    /// today to the days played unless it is there already.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> serialized)
    {
        DaysPlayed = new List<DateTime>();
        if (serialized.ContainsKey("DaysPlayed"))
        {
            foreach (object ticks in (List<object>)serialized["DaysPlayed"])
            {
                DaysPlayed.Add(new DateTime(Convert.ToInt64(ticks), DateTimeKind.Utc));
            }
        }

        if (serialized.ContainsKey("InstallDateUnix"))
        {
            InstallDateUnix = Convert.ToInt64(serialized["InstallDateUnix"]);
        }
        else
        {
            InstallDateUnix = (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
            MarkDirty();
        }

        if (!DaysPlayed.Contains(DateTime.UtcNow.Date))
        {
            DaysPlayed.Add(DateTime.UtcNow.Date);
            MarkDirty();
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }
}
