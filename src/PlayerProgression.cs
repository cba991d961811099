using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress: rounds started and won, levels completed and deck packs bought.
/// </summary>
public class PlayerProgression : GameSerializableComponent
{
    public override string SerializationKey
    {
        get { return "progression"; }
    }

    public int TotalRoundsStarted { get; set; }

    public int TotalRoundsWon { get; set; }

    public int NumPurchasedDeckPacks
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Called with the deck name, the new count and the old count.
    /// </summary>
    public Action<string, int, int> NumCompletedLevelsUpdated { get; set; }

    public int GetTotalNumCompletedLevels()
    {
        throw new NotImplementedException();
    }

    public override Dictionary<string, object> Serialize()
    {
        throw new NotImplementedException();
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        throw new NotImplementedException();
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        throw new NotImplementedException();
    }
}
