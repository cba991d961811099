/*
 * Persists the in-progress game as DataContractSerializer XML text under the "serialized" key, and
 * omits that key when there is no state. Loading replaces CurrentState, which is left null for
 * empty or unreadable text. The legacy path reads "gamestate" from SaveData only for version
 * "1.0", then deletes it so it is not loaded again.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

#endregion

public class PersistentGameState : GameSerializableComponent
{
    public override string SerializationKey
    {
        get { return "game-in-progress"; }
    }

    public GameState CurrentState { get; set; }

    public bool HasLoadedState { get; set; }

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        var serialized = new Dictionary<string, object>();

        // This code uses a text-based serialization format because using
        // Unity's built-in binary serialization of PlayerPrefs seemed to
        // produce overly-large persist values
        if (CurrentState != null)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = new XmlTextWriter(stringWriter))
                {
                    var serializer = new DataContractSerializer(typeof(GameState));
                    serializer.WriteObject(xmlWriter, CurrentState);
                    serialized["serialized"] = stringWriter.ToString();
                }
            }
        }

        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        if (serialized.ContainsKey("serialized"))
        {
            DeserializeFromString(serialized["serialized"] as string);
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        if (version == "1.0" && SaveData.HasKey("gamestate"))
        {
            // A missing key yields an empty string, which DeserializeFromString treats as no
            // state.
            DeserializeFromString(SaveData.GetString("gamestate", String.Empty, version));

            // Remove SaveData entry, to prevent duplication
            SaveData.DeleteKey("gamestate");
        }
    }
    
    #endregion

    private void DeserializeFromString(string serializedState)
    {
        // Cleared first, so empty or failed input leaves null rather than the previous game.
        CurrentState = null;

        if (String.IsNullOrEmpty(serializedState))
        {
            return;
        }

        // Any exception while reading is swallowed.
        try
        {
            using (StringReader stringReader = new StringReader(serializedState))
            {
                using (var xmlReader = new XmlTextReader(stringReader))
                {
                    // With no resolver, external DTD and entity references are not fetched.
                    xmlReader.XmlResolver = null;
                    var serializer = new DataContractSerializer(typeof(GameState));
                    // Passing false skips checking the root element name.
                    CurrentState = serializer.ReadObject(xmlReader, false) as GameState;
                    // Data saved without RoundStats gets an empty one, so callers can use it
                    // without a null check.
                    if (CurrentState != null && CurrentState.RoundStats == null)
                    {
                        CurrentState.RoundStats = new RoundStats();
                    }
                }
            }
        }
        catch
        {
            // Catch the exception because it's possible that we could get bad state and crash.
        }
    }

    public void ClearState()
    {
        CurrentState = null;
        HasLoadedState = false;

        // After clearing, Serialize writes an empty dictionary, which removes the saved game.
        MarkDirty();
    }
}
