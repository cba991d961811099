using System;
using System.Collections.Generic;

/// <summary>
/// Flags the player has seen, each with the time it was last seen in UTC ticks.
/// </summary>
public class SeenFlags : GameSerializableComponent
{
    private Dictionary<string, int> counts = new Dictionary<string, int>();
    private Dictionary<string, long> lastSeen = new Dictionary<string, long>();

    public override string SerializationKey
    {
        get { return "seen-flags"; }
    }

    public bool HasSeen(string flag)
    {
        return counts.ContainsKey(flag);
    }

    /// <summary>
    /// UTC ticks of the last sighting, or -1 when the flag was never seen.
    /// </summary>
    public long LastSeen(string flag)
    {
        long ticks;
        return lastSeen.TryGetValue(flag, out ticks) ? ticks : -1L;
    }

    /// <summary>
    /// Adds count sightings, the last one at time (now when default).
    /// </summary>
    public void MarkSeen(string flag, int count = 1, DateTime time = default(DateTime))
    {
        int seen;
        counts.TryGetValue(flag, out seen);
        counts[flag] = seen + count;
        lastSeen[flag] = (time == default(DateTime) ? DateTime.UtcNow : time).Ticks;
        MarkDirty();
    }

    public void ClearSeen(string flag)
    {
        counts.Remove(flag);
        lastSeen.Remove(flag);
        MarkDirty();
    }

    public override Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serialized = new Dictionary<string, object>();
        foreach (KeyValuePair<string, int> entry in counts)
        {
            Dictionary<string, object> flag = new Dictionary<string, object>();
            flag["count"] = entry.Value;
            flag["last"] = lastSeen[entry.Key];
            serialized[entry.Key] = flag;
        }

        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        counts.Clear();
        lastSeen.Clear();
        foreach (KeyValuePair<string, object> entry in serialized)
        {
            Dictionary<string, object> flag = (Dictionary<string, object>)entry.Value;
            counts[entry.Key] = (int)flag["count"];
            lastSeen[entry.Key] = Convert.ToInt64(flag["last"]);
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }
}
