/*
 * Holds arbitrary objects by string key in one dictionary, which is saved and restored as the
 * "generic-data-store" section. Every change marks the component dirty. A legacy 1.0 load also
 * migrates three flags out of SaveData.
 */
using System.Collections.Generic;

/// <summary>
/// Generic obj dictionary related to the player
/// </summary>
public class GenericDataStore : GameSerializableComponent
{
    private Dictionary<string, object> serialized = new Dictionary<string, object>();

    #region GameSerializableComponent implementation

    public override string SerializationKey
    {
        get{ return "generic-data-store";}
    }

    #endregion

    public object GetData(string key)
    {
        object retVal;
        if (serialized.TryGetValue (key, out retVal))
        {
            return retVal;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns defaultValue when the key is missing or holds null. Any other non-bool value makes
    /// the cast throw InvalidCastException.
    /// </summary>
    public bool GetBool (string key, bool defaultValue)
    {
        object retVal = GetData (key);
        if (retVal == null)
        {
            return defaultValue;
        }
        else
        {
            return (bool)retVal;
        }
    }

    /// <summary>
    /// Storing null removes the key rather than keeping a null entry.
    /// </summary>
    public void SetData(string key, object obj)
    {
        if (obj == null)
        {
            RemoveData(key);
        }
        else
        {
            serialized[key] = obj;
            MarkDirty();
        }
    }

    public void RemoveData(string key)
    {
        serialized.Remove(key);
        MarkDirty();
    }

    #region Overrides

    /// <summary>
    /// Returns the live dictionary, not a copy, and Deserialize adopts the caller's dictionary the
    /// same way.
    /// </summary>
    public override Dictionary<string, object> Serialize ()
    {
        return serialized;
    }

    public override void Deserialize (Dictionary<string, object> serialized)
    {
        this.serialized = serialized;
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize (serialized);
        // For version 1.0 saves, each listed key still in SaveData is copied in as a bool that
        // defaults to false, then deleted there so a later load will not find it again.
        if (version == "1.0")
        {
            string[] keys = new string[]
            {
                "SocialNetworking.loginReward",
                "SocialNetworking.tellFriend",
                "installed",
            };
    
            foreach (string key in keys)
            {
                if (SaveData.HasKey(key))
                {
                    SetData(key, SaveData.GetBool (key, false, version));
                    SaveData.DeleteKey(key);
                }
            }
        }
    }

    #endregion
}
