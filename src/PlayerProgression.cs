/*
 * Holds the player's round totals and the progress stored for each deck and deck pack, saved under
 * the progression key. Serialize turns each state object into a dictionary. Deserialize replaces
 * everything held and then compares each deck's completed-level count with the previous state, so
 * listeners hear about changes. Legacy loading reads the same format.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's progress: rounds started and won, levels completed and deck packs bought.
/// </summary>
public class PlayerProgression : GameSerializableComponent
{
    /// <summary>
    /// Keyed by deck name; summed for the total of completed levels and compared key by key on
    /// load.
    /// </summary>
    private Dictionary<string, DeckProgressionState> decks = new Dictionary<string, DeckProgressionState>();
    private Dictionary<string, DeckPackProgressionState> deckPacks = new Dictionary<string, DeckPackProgressionState>();

    public override string SerializationKey
    {
        get { return "progression"; }
    }

    public int TotalRoundsStarted { get; set; }

    public int TotalRoundsWon { get; set; }

    public int NumPurchasedDeckPacks
    {
        // Counts only packs marked as purchased, not every pack that has stored state.
        get { return deckPacks.Values.Count(pack => pack.Purchased); }
    }

    /// <summary>
    /// Called with the deck name, the new count and the old count.
    /// </summary>
    public Action<string, int, int> NumCompletedLevelsUpdated { get; set; }

    public int GetTotalNumCompletedLevels()
    {
        return decks.Values.Sum(deck => deck.CompletedLevelsCount);
    }

    public override Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serializedDecks = new Dictionary<string, object>();
        foreach (KeyValuePair<string, DeckProgressionState> deck in decks)
        {
            serializedDecks[deck.Key] = deck.Value.ToDictionary();
        }

        Dictionary<string, object> serializedDeckPacks = new Dictionary<string, object>();
        foreach (KeyValuePair<string, DeckPackProgressionState> deckPack in deckPacks)
        {
            serializedDeckPacks[deckPack.Key] = deckPack.Value.ToDictionary();
        }

        Dictionary<string, object> serialized = new Dictionary<string, object>();
        serialized["TotalRoundsStarted"] = TotalRoundsStarted;
        serialized["TotalRoundsWon"] = TotalRoundsWon;
        serialized["Decks"] = serializedDecks;
        serialized["DeckPacks"] = serializedDeckPacks;
        return serialized;
    }

    /// <summary>
    /// Raises NumCompletedLevelsUpdated for each deck whose count the loaded save changes.
    /// </summary>
    public override void Deserialize(Dictionary<string, object> serialized)
    {
        // A missing total resets to zero, so a save without it clears the earlier value.
        TotalRoundsStarted = serialized.ContainsKey("TotalRoundsStarted") ? (int)serialized["TotalRoundsStarted"] : 0;
        TotalRoundsWon = serialized.ContainsKey("TotalRoundsWon") ? (int)serialized["TotalRoundsWon"] : 0;

        deckPacks = new Dictionary<string, DeckPackProgressionState>();
        if (serialized.ContainsKey("DeckPacks"))
        {
            foreach (KeyValuePair<string, object> deckPack in (Dictionary<string, object>)serialized["DeckPacks"])
            {
                deckPacks[deckPack.Key] = new DeckPackProgressionState((Dictionary<string, object>)deckPack.Value);
            }
        }

        // The previous decks are kept aside so their counts can be compared once the loaded ones
        // are in place.
        Dictionary<string, DeckProgressionState> oldDecks = decks;
        decks = new Dictionary<string, DeckProgressionState>();
        if (serialized.ContainsKey("Decks"))
        {
            foreach (KeyValuePair<string, object> deck in (Dictionary<string, object>)serialized["Decks"])
            {
                decks[deck.Key] = new DeckProgressionState((Dictionary<string, object>)deck.Value);
            }
        }

        // The union covers decks present before or after the load, and a deck missing on one side
        // counts as zero there; for example, a deck that had 3 completed levels and is absent from
        // the save raises the callback with 0 and 3.
        foreach (string deck in oldDecks.Keys.Union(decks.Keys))
        {
            int oldCount = oldDecks.ContainsKey(deck) ? oldDecks[deck].CompletedLevelsCount : 0;
            int newCount = decks.ContainsKey(deck) ? decks[deck].CompletedLevelsCount : 0;
            if (newCount != oldCount && NumCompletedLevelsUpdated != null)
            {
                NumCompletedLevelsUpdated(deck, newCount, oldCount);
            }
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        // Legacy data is read with the current format.
        Deserialize(serialized);
    }
}
