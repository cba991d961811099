using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every saved player component; each one is saved under its own SerializationKey.
/// </summary>
public abstract class GameSerializableComponent : MonoBehaviour
{
    public abstract string SerializationKey { get; }

    public abstract Dictionary<string, object> Serialize();

    public abstract void Deserialize(Dictionary<string, object> serialized);

    /// <summary>
    /// Reads a save written by an older version of the game.
    /// </summary>
    public abstract void DeserializeLegacy(Dictionary<string, object> serialized, string version);

    /// <summary>
    /// GamePersistence saves the player at the end of the frame in which a component was marked.
    /// </summary>
    public void MarkDirty()
    {
        IsDirty = true;
    }

    internal bool IsDirty { get; set; }
}
