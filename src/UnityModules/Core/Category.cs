using System.Collections.Generic;
using UnityModules.DB;

namespace UnityModules.Core
{
    /// <summary>
    /// Groups items and decides how equipping one affects the others. In Category mode the
    /// equipped item's name is kept in EquipStorage, stored under "category." plus the name.
    /// </summary>
    public class Category
    {
        private string Name;
        private EquipModeType EquipMode;

        public event Events.ItemPurchased OnItemPurchased;
        public event Events.ItemEquipped OnItemEquipped;

        public Category(string _Name, EquipModeType _EquipMode)
        {
            Name = _Name;
            EquipMode = _EquipMode;
            EquipStorage = new StringStorageItem("category." + Name);
            CategoriesManager.AddCategory(this);
        }

        public StringStorageItem EquipStorage { get; private set; }

        public string GetName()
        {
            return Name;
        }

        public EquipModeType GetEquipMode()
        {
            return EquipMode;
        }

        /// <summary>
        /// The registered items whose category is this one, instances of equippables included.
        /// </summary>
        public List<PurchasableVirtualItem> GetPurchasableVirtualItems()
        {
            List<PurchasableVirtualItem> li = new List<PurchasableVirtualItem>();
            foreach (PurchasableVirtualItem item in StoreManager.GetPurchasableVirtualItems())
            {
                if (item.Category == this)
                {
                    li.Add(item);
                }
            }
            return li;
        }

        public void InvokeItemPurchased(PurchasableVirtualItem item)
        {
            if (OnItemPurchased != null) OnItemPurchased(item);
        }

        public void InvokeItemEquipped(PurchasableVirtualItem item, PurchasableVirtualItem parent)
        {
            if (OnItemEquipped != null) OnItemEquipped(item, parent);
        }
    }
}
