using UnityEngine;

/// <summary>
/// Adds each arriving coin doober's value to the coins the purse shows; the board has already
/// put the won coins in the purse itself.
/// </summary>
public class CoinDooberReceiver : DooberReceiver
{
    public override void ReceiveDoober(DooberBehaviour doober)
    {
        CoinDooberBehaviour coin = doober as CoinDooberBehaviour;
        if (coin != null)
        {
            PlayerSingleton.Get<CoinPurse>().ModifyViewCoins(coin.CoinValue);
        }
    }
}
