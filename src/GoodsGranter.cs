using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants the goods of each purchase the store reports as paid, and reports them.
/// </summary>
public class GoodsGranter : MonoBehaviour
{
    /// <summary>
    /// What each product grants; a product that grants several goods has one entry for each.
    /// </summary>
    public Good[] Goods;

    public Action<List<GrantedGood>> GoodsGranted { get; set; }

    [Serializable]
    public class Good
    {
        public string ProductId;
        public string Type;
        public int Quantity;
    }

    private void OnEnable()
    {
        StoreBilling.PurchaseSucceeded += OnPurchaseSucceeded;
    }

    private void OnDisable()
    {
        StoreBilling.PurchaseSucceeded -= OnPurchaseSucceeded;
    }

    private void OnPurchaseSucceeded(string productId)
    {
        List<GrantedGood> grantedGoods = new List<GrantedGood>();
        foreach (Good good in Goods)
        {
            if (good.ProductId == productId)
            {
                grantedGoods.Add(new GrantedGood { Type = good.Type, Quantity = good.Quantity });
            }
        }

        if (grantedGoods.Count > 0 && GoodsGranted != null)
        {
            GoodsGranted(grantedGoods);
        }
    }
}
