/*
 * Stores configuration as string values keyed by name and reads them back as strings, ints or
 * bools, giving the caller's default when a key is missing. SetValue and RemoveAllValues call
 * MarkDirty after changing the map, while Deserialize replaces the map without doing so. Serialize
 * and Deserialize copy the map to and from a plain dictionary saved under runtime-configuration.
 */
using System.Collections.Generic;

/// <summary>
/// Configuration values sent by the server, read with a default for when a key is missing.
/// </summary>
public class RuntimeConfiguration : GameSerializableComponent
{
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public override string SerializationKey
    {
        get { return "runtime-configuration"; }
    }

    public string GetValue(string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// A value that does not parse as the type gives the default too.
    /// </summary>
    public int GetIntValue(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetValue(key, null), out value) ? value : defaultValue;
    }

    public bool GetBoolValue(string key, bool defaultValue)
    {
        bool value;
        // bool.TryParse ignores case and surrounding spaces, so "TRUE" and " false " parse, while
        // "1" or "yes" give the default.
        return bool.TryParse(GetValue(key, null), out value) ? value : defaultValue;
    }

    public void SetValue(string key, string value)
    {
        values[key] = value;
        MarkDirty();
    }

    public void RemoveAllValues()
    {
        values.Clear();
        MarkDirty();
    }

    public override Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serialized = new Dictionary<string, object>();
        foreach (KeyValuePair<string, string> entry in values)
        {
            serialized[entry.Key] = entry.Value;
        }

        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        // Clearing first means a key missing from the saved data is gone afterwards, not kept from
        // before.
        values.Clear();
        foreach (KeyValuePair<string, object> entry in serialized)
        {
            values[entry.Key] = entry.Value as string;
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }
}
