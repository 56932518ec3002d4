/*
 * Keeps static maps from name to inventory item and from name to purchasable item. Each
 * PurchasableVirtualItem adds itself here when constructed, and Category builds its item list by
 * filtering GetPurchasableVirtualItems. A lookup of an unknown name returns null.
 */
using System.Collections.Generic;

namespace UnityModules.Core
{
    public class StoreManager
    {
        private static Dictionary<string, InventoryItem> InventoryItems = new Dictionary<string, InventoryItem>();
        private static Dictionary<string, PurchasableVirtualItem> PurchasableVirtualItems = new Dictionary<string, PurchasableVirtualItem>();

        public static void AddInventoryItem(InventoryItem item)
        {
            InventoryItems[item.GetName()] = item;
        }

        public static void AddPurchasableVirtualItem(PurchasableVirtualItem item)
        {
            // A second item with the same name overwrites the first, so lookups and lists see only
            // the later one.
            PurchasableVirtualItems[item.GetName()] = item;
        }

        public static PurchasableVirtualItem GetPurchasableVirtualItem(string Name)
        {
            if (PurchasableVirtualItems.ContainsKey(Name)) return PurchasableVirtualItems[Name];
            return null;
        }

        /// <summary>
        /// A new list each call, in registration order; empty, never null, when nothing is registered.
        /// </summary>
        public static List<PurchasableVirtualItem> GetPurchasableVirtualItems()
        {
            return new List<PurchasableVirtualItem>(PurchasableVirtualItems.Values);
        }
    }
}
