// Stands in for the platform store's in-app billing service: it takes no payment, so it reports no purchase as paid unless a test calls CompletePurchase.
using System;

public static class StoreBilling
{
    public static event Action<string> PurchaseSucceeded;

    /// <summary>
    /// Reports the product as bought and paid, as the store does once a payment clears.
    /// </summary>
    public static void CompletePurchase(string productId)
    {
        if (PurchaseSucceeded != null)
        {
            PurchaseSucceeded(productId);
        }
    }
}
