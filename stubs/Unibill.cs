// Stand-in for Unibill (Unibiller, PurchasableItem, PurchaseEvent): a store that answers unpaid; only a test's own call completes a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem {
    public string Id { get; private set; }
    public PurchasableItem(string id) { Id = id; }
}

public class PurchaseEvent {
    public PurchasableItem PurchasedItem { get; private set; }
    public PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
}

public static class Unibiller {
    static readonly Dictionary<string, PurchasableItem> catalog = new Dictionary<string, PurchasableItem>();

    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<bool> onTransactionsRestored;

    // The engine's reset (tests): an empty catalog and no listeners, as in a new process.
    internal static void Reset() {
        catalog.Clear();
        onPurchaseCompleteEvent = null;
        onTransactionsRestored = null;
    }

    public static PurchasableItem[] AllPurchasableItems { get { return new List<PurchasableItem>(catalog.Values).ToArray(); } }

    // Adds the given product ids to the catalog (null: keeps the catalog as it is).
    public static void Initialise(IList<string> productIds) {
        if (productIds != null) foreach (string id in productIds) GetPurchasableItemById(id);
        Debug.Log("Unibill: store initialised with " + catalog.Count + " products");
    }

    // The store knows every product it is asked about: an unknown id joins the catalog.
    public static PurchasableItem GetPurchasableItemById(string id) {
        if (id == null) return null;
        PurchasableItem item;
        if (!catalog.TryGetValue(id, out item)) catalog[id] = item = new PurchasableItem(id);
        return item;
    }

    public static void initiatePurchase(PurchasableItem item, string developerPayload) {
        Debug.Log("Unibill: purchase of '" + (item == null ? "?" : item.Id) + "' started; the store answers unpaid, nothing is bought");
    }

    public static void restoreTransactions() {
        Debug.Log("Unibill: restore transactions failed (no purchases on this store)");
        if (onTransactionsRestored != null) onTransactionsRestored(false);
    }

    // For tests only: the store reports a completed, paid purchase of that product.
    public static void CompletePurchaseForTest(string id) {
        PurchasableItem item = GetPurchasableItemById(id);
        Debug.Log("Unibill: purchase of '" + id + "' completed (test)");
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item));
    }
}
