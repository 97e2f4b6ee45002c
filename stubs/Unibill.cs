// Stand-in for Unibill, the in-app billing service. The store's products are the host's. A purchase
// answers unpaid unless a test's own call has set PaysForPurchases; a paid one is counted and reported.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
    public string Id;
    public string localizedPriceString;
}

public static class Unibiller
{
    public static readonly List<PurchasableItem> StoreItems = new List<PurchasableItem>();
    public static bool PaysForPurchases;
    private static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

    public static event Action<PurchasableItem> onPurchaseComplete;

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return StoreItems.Find(item => item.Id == id);
    }

    public static void initiatePurchase(PurchasableItem item)
    {
        if (!PaysForPurchases)
        {
            Debug.Log("Purchase failed: " + item.Id);
            return;
        }
        purchases[item.Id] = GetPurchaseCount(item.Id) + 1;
        if (onPurchaseComplete != null)
        {
            onPurchaseComplete(item);
        }
    }

    public static int GetPurchaseCount(string id)
    {
        return purchases.ContainsKey(id) ? purchases[id] : 0;
    }

    // Forgets the store and what was bought.
    public static void Clear()
    {
        StoreItems.Clear();
        purchases.Clear();
        PaysForPurchases = false;
    }
}
