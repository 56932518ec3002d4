/*
 * Static hub for balance, purchase and equip notifications. Purchase and equip notices go to
 * global subscribers first and then to the item's category when it has one. Balance changes go
 * only to the global event. Null checks make raising an event with no subscribers do nothing.
 */
using UnityEngine;


namespace UnityModules.Core
{
    public static class Events
    {
        

        public delegate void BalanceChanged(InventoryItem item, int Amount);
        
        public delegate void ItemEquipped(PurchasableVirtualItem item, PurchasableVirtualItem parent);
        public delegate void ItemPurchased(PurchasableVirtualItem item);

        public static event BalanceChanged OnBalanceChanged;
        public static event ItemPurchased OnItemPurchased;
        public static event ItemEquipped OnItemEquipped;

        public static void InvokeBalanceChanged(InventoryItem item, int Amount)
        {
            if (OnBalanceChanged != null) OnBalanceChanged(item, Amount);
        }

        public static void InvokeItemPurchased(PurchasableVirtualItem item)
        {
            if (OnItemPurchased != null) OnItemPurchased(item);
            if (item.Category != null)
            {
                item.Category.InvokeItemPurchased(item);
            }
        }

        /// <summary>
        /// The parent is null for an item equipped with no parent.
        /// </summary>
        public static void InvokeItemEquipped(Equippable item, Equippable parent)
        {
            if (OnItemEquipped != null) OnItemEquipped(item, parent);
            if (item.Category != null)
            {
                item.Category.InvokeItemEquipped(item, parent);
            }
        }
    }
}
