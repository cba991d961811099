/*
 * Holds a deck's unlock flag, completed level count and round-robin repeat index. They are read
 * from and written to a dictionary keyed by the field names, and missing keys keep the defaults
 * false and 0.
 */
#region

using System.Collections.Generic;

#endregion

public class DeckProgressionState
{
    public bool Unlocked;

    public int CompletedLevelsCount;

    // Used as round robin for repeat frequency
    public int RepeatIndex;

    public DeckProgressionState(Dictionary<string, object> jsonData = null)
    {
        if (jsonData != null)
        {
            if (jsonData.ContainsKey("Unlocked"))
            {
                Unlocked = (bool)jsonData["Unlocked"];
            }

            if (jsonData.ContainsKey("CompletedLevelsCount"))
            {
                // Unboxing needs an exact boxed int, so a long or a double in the dictionary
                // throws InvalidCastException.
                CompletedLevelsCount = (int)jsonData["CompletedLevelsCount"];
            }

            if (jsonData.ContainsKey("RepeatIndex"))
            {
                RepeatIndex = (int)jsonData["RepeatIndex"];
            }
        }
    }

    public Dictionary<string, object> ToDictionary()
    {
        var serialized = new Dictionary<string, object>();
        serialized["Unlocked"] = Unlocked;
        serialized["CompletedLevelsCount"] = CompletedLevelsCount;
        serialized["RepeatIndex"] = RepeatIndex;

        return serialized;
    }
}
