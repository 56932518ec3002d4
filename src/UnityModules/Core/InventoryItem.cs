/*
 * Holds a named integer balance saved through IntStorageItem and registered with StoreManager on
 * construction. Every change goes through SetBalance, which saves the new value and then reports
 * the difference, first to the global Events and then to this item's own event.
 */
using UnityEngine;
using UnityModules.Core;
using UnityModules.DB;
using UnityModules.Commerce;

namespace UnityModules.Core
{
    public class InventoryItem
    {
        private IntStorageItem StorageItem;

        public event Events.BalanceChanged OnBalanceChanged;

        public InventoryItem(string Name)
        {
            StorageItem = new IntStorageItem(Name);
            StoreManager.AddInventoryItem(this);
        }

        public int GetBalance()
        {
            return StorageItem.Get();
        }

        /// <summary>
        /// Negative values are refused with no change and no event. Example: with a balance of 5,
        /// Decrease(7) asks for -2 and is refused, while Increase(3) stores 8 and reports +3.
        /// </summary>
        public void SetBalance(int val)
        {
            if (val < 0)
            {
                Debug.LogWarning("Tried to set the balance to `" + val + "` which is not allowed");
                return;
            }
            int PreviousBalance = GetBalance();
            StorageItem.Set(val);
            StorageItem.Save();

            Events.InvokeBalanceChanged(this, val - PreviousBalance);

            if (OnBalanceChanged != null) OnBalanceChanged(this, val - PreviousBalance);
        }

        public void Increase()
        {
            Increase(1);
        }

        public void Increase(int val)
        {
            SetBalance(GetBalance() + val);
        }

        public void Decrease()
        {
            Decrease(1);
        }

        public void Decrease(int val)
        {
            SetBalance(GetBalance() - val);
        }

        public string GetName()
        {
            return StorageItem.GetName();
        }

        public bool IsPreviouslyStored()
        {
            return StorageItem.IsPreviouslyStored();
        }

        public PurchasableVirtualItem GetPurchasableVirtualItem()
        {
            return StoreManager.GetPurchasableVirtualItem(GetName());
        }
    }
}
