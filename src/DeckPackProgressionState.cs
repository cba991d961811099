/*
 * Holds whether a deck pack was purchased. The constructor reads the same "Purchased" key that
 * ToDictionary writes, and it defaults to false when the key or the dictionary is absent.
 */
#region

using System.Collections.Generic;

#endregion

public class DeckPackProgressionState
{
    public DeckPackProgressionState(Dictionary<string, object> jsonData = null)
    {
        if (jsonData != null && jsonData.ContainsKey("Purchased"))
        {
            Purchased = (bool)jsonData["Purchased"];
        }
    }

    public bool Purchased { get; set; }

    public Dictionary<string, object> ToDictionary()
    {
        var serialized = new Dictionary<string, object>();
        serialized["Purchased"] = Purchased;

        return serialized;
    }
}
