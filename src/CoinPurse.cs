#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///     Serializable provider for the person's coins
/// </summary>
public class CoinPurse : GameSerializableComponent
{
    public bool infinite;
    public int StartingCoins;
    private int lastModelCoins;
    private int lastViewCoins;

    public CoinPurse()
    {
        // Empty handlers let the dispatch methods invoke the delegates without checking for null.
        CoinsUpdated += (_, __) => { };
        ViewCoinsUpdated += (_, __) => { };
    }

    public CoinsUpdatedDelegate CoinsUpdated { get; set; }

    public ViewCoinsUpdatedDelegate ViewCoinsUpdated { get; set; }

    public override string SerializationKey
    {
        get { return "coins"; }
    }

    public int Coins { get; private set; }
    public int DisplayCoins { get; private set; }

    public void ModifyViewCoins(int delta)
    {
        DisplayCoins += delta;
        DispatchViewCoinsUpdated();
    }

    public override Dictionary<string, object> Serialize()
    {
        var serialized = new Dictionary<string, object>();

        serialized["amount"] = Coins;

        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        if (serialized.ContainsKey("amount"))
        {
            // This cast assumes the stored value is a boxed int; any other numeric type throws
            // here.
            Coins = (int)serialized["amount"];
        }
        else
        {
            Coins = StartingCoins;
        }

        // After loading, the displayed balance and both "last" values are aligned, so the first
        // update event reports a change from the loaded amount.
        DisplayCoins = Coins;
        lastModelCoins = Coins;
        lastViewCoins = lastModelCoins;
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        if (version == "1.0" && SaveData.HasKey("coins"))
        {
            Coins = SaveData.GetInt("coins", StartingCoins, version);

            // Remove this entry so that it doesn't cause problems for saving to the multi-game
            // format
            SaveData.DeleteKey("coins");
        }

        DisplayCoins = Coins;
        lastModelCoins = Coins;
        lastViewCoins = lastModelCoins;
    }

    /// <summary>
    ///     Update the amount of coins stored in the player's wallet by certain amount
    ///     Optionally also perform the given modification to
    ///     the displayed value of the player's wallet
    ///     This method should usually be preferred over modifying the purse directly
    ///     from UI animation code to ensure the displayed value and the actual value
    ///     in the purse match (in case something diverges them)
    /// </summary>
    /// <param name="delta">The amount to add or remove to the purse</param>
    /// <param name="updateView">If set to <c>true</c> update view.</param>
    public void ModifyModelCoins(int delta, bool updateView = false)
    {
        // Infinite mode blocks only deductions; positive deltas are still added.
        if (delta < 0 && infinite)
        {
            Debug.Log("Would have deducted " + Math.Abs(delta) + " coins, but infinite mode is enabled");
            return;
        }

        // No lower bound is enforced, so a large enough negative delta can leave Coins below zero.
        Coins += delta;

        if (updateView)
        {
            ModifyViewCoins(delta);
        }

        MarkDirty();

        DispatchCoinsUpdated();
    }

    public void ResetCoins()
    {
        // The displayed balance is left unchanged and no update event fires. Call
        // SynchronizeModelAndView if the display must follow.
        Coins = StartingCoins;

        MarkDirty();
        lastModelCoins = Coins;
    }

    /// <summary>
    ///     Forces the synchronization of the displayed coins value with the
    ///     model coins value. Dispatches the view coins updated delegates if an update is made.
    /// </summary>
    public void SynchronizeModelAndView()
    {
        if (DisplayCoins != Coins)
        {
            DisplayCoins = Coins;
            DispatchViewCoinsUpdated();
        }
    }

    private void DispatchCoinsUpdated()
    {
        // The previous value is passed before lastModelCoins is updated, so listeners receive
        // (new, old); for example, 500 followed by +100 gives (600, 500).
        CoinsUpdated(Coins, lastModelCoins);
        lastModelCoins = Coins;
    }

    private void DispatchViewCoinsUpdated()
    {
        ViewCoinsUpdated(DisplayCoins, lastViewCoins);
        lastViewCoins = DisplayCoins;
    }

    public delegate void CoinsUpdatedDelegate(int newValue, int oldValue);

    public delegate void ViewCoinsUpdatedDelegate(int newValue, int oldValue);

    #region Unity Methods

    private void Start()
    {
        SolitaireSlotsStoreSingleton.Instance.GetComponent<GoodsGranter>().GoodsGranted += OnGoodsGranted;
    }

    private void OnGoodsGranted(List<GrantedGood> grantedGoods)
    {
        foreach (GrantedGood good in grantedGoods)
        {
            if (good.Type == GrantedGood.TYPE_COINS)
            {
                // When coins are granted in the purchase success routine, animate the coin purse to be synced with our state
                ModifyModelCoins(good.Quantity, true);
            }
        }
    }

    #endregion
}
