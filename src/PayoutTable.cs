#region

using System;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
///     The PayoutTable exists to be attached to a GameObject and contain a variety of fields
///     corresponding to what the players will get at the end of a match. Currently it contains:
///     * An array of PokerHandAmount entries, which pair the PokerHandType with an amount to
///     be awarded for achieving this type of match. If no specific hand type matches, a fallback
///     of 0 coins will be given
///     * A BoardClearAmount given when the whole field is cleared
/// </summary>
public class PayoutTable : MonoBehaviour
{
    [SerializeField] private NumericKeyEntry[] jokerBonuses;
    [SerializeField] private PokerHandEntry[] pokerHandAmounts;
    [SerializeField] private NumericKeyEntry[] lineClearAmounts;
    [SerializeField] private ValueEntry matchAmount;
    [SerializeField] private ValueEntry patternClearAmount;
    [SerializeField] private ValueEntry boardClearAmount;

    /// <summary>
    ///     Amount of coins given for connected three-of-a-kind
    /// </summary>
    public int MatchAmount
    {
        get { return matchAmount.Amount; }
    }

    /// <summary>
    ///     Amount of coins given for cleaning a pattern on the board
    /// </summary>
    public int PatternClearAmount
    {
        get { return patternClearAmount.Amount; }
    }

    /// <summary>
    ///     Amount of coins given for clearing thee full board
    /// </summary>
    public int BoardClearAmount
    {
        get { return boardClearAmount.Amount; }
    }

    /// <summary>
    /// Looks up the bonus for an exact joker count; a count with no entry pays 0 rather than the
    /// nearest lower tier.
    /// </summary>
    public int GetJokerBonus(int numJokers)
    {
        NumericKeyEntry bonus = jokerBonuses.FirstOrDefault(x => x.Count == numJokers);
        return bonus != null ? bonus.Value.Amount : 0;
    }

    public int GetPokerHandAmount(PokerHandType handType)
    {
        // The first entry whose hand type matches wins, so a duplicate hand type further down the
        // array is never read.
        PokerHandEntry pokerHandEntry = pokerHandAmounts.FirstOrDefault(x => x.HandType == handType);
        return pokerHandEntry != null ? pokerHandEntry.Value.Amount : 0;
    }

    public int GetLineClearAmount(int numLines)
    {
        // The line count must match an entry exactly; for example, if only 1 and 2 lines are
        // listed, clearing 3 lines pays 0.
        NumericKeyEntry lineClearEntry = lineClearAmounts.FirstOrDefault(x => x.Count == numLines);
        return lineClearEntry != null ? lineClearEntry.Value.Amount : 0;
    }

    /// <summary>
    ///     Reward amount which can be overridden by the runtime configuration.
    /// </summary>
    [Serializable]
    public class ValueEntry
    {
        [SerializeField] private int amount;

        [SerializeField] private string runtimeOverrideKey;
        /// <summary>
        /// -1 marks "not yet resolved", so a configured or overridden amount of exactly -1 is
        /// looked up again on every read.
        /// </summary>
        private int cachedAmount = -1;

        public int Amount
        {
            get
            {
                // The runtime configuration is consulted only on first read; later changes to it
                // are not seen until the cache is reset through the setter.
                if (cachedAmount == -1)
                {
                    cachedAmount = PlayerSingleton.Get<RuntimeConfiguration>().GetIntValue(RuntimeOverrideKey, amount);
                }

                return cachedAmount;
            }

            // Setting the value replaces the cached amount directly, bypassing both the serialized
            // amount and the runtime override.
            set { cachedAmount = value; }
        }

        public string RuntimeOverrideKey
        {
            get { return runtimeOverrideKey; }
        }
    }

    [Serializable]
    public class NumericKeyEntry
    {
        public int Count;
        public ValueEntry Value;
    }

    [Serializable]
    public class PokerHandEntry
    {
        public PokerHandType HandType;
        public ValueEntry Value;
    }
}
