using System.Collections.Generic;
using UnityEngine;
using UnityModules.Commerce;

namespace UnityModules.Core
{
    /// <summary>
    /// An item with a balance (Inventory, stored under its name) and the prices it can be bought
    /// with. Constructing one registers it with StoreManager.
    /// </summary>
    public abstract class PurchasableVirtualItem
    {
        private string Name;
        private List<ItemPrice> Prices = new List<ItemPrice>();

        public event Events.ItemPurchased OnItemPurchased;

        public PurchasableVirtualItem(string _Name)
        {
            Name = _Name;
            Inventory = new InventoryItem(Name);
            StoreManager.AddPurchasableVirtualItem(this);
        }

        public InventoryItem Inventory { get; private set; }

        public Category Category { get; private set; }

        public string GetName()
        {
            return Name;
        }

        public void SetCategory(Category category)
        {
            Category = category;
        }

        /// <summary>
        /// Hands the item to the player and returns what was given.
        /// </summary>
        public abstract PurchasableVirtualItem Give();

        /// <summary>
        /// A real-money price whose product id is this item's name.
        /// </summary>
        public void AddPrice(float price)
        {
            AddPrice(new ItemMarketPrice(GetName(), price));
        }

        public void AddPrice(float price, UnityModulesIAPProductType type)
        {
            AddPrice(new ItemMarketPrice(GetName(), price, type));
        }

        public void AddPrice(VirtualCurrency currency, int price)
        {
            AddPrice(new ItemVirtualPrice(currency, price));
        }

        private void AddPrice(ItemPrice price)
        {
            price.OnConsume += PriceConsumed;
            Prices.Add(price);
        }

        public List<ItemPrice> GetPrices()
        {
            return Prices;
        }

        /// <summary>
        /// Pays the first price, in the order they were added, that can be paid. A virtual price
        /// gives the item at once; a market price only starts the store's purchase, and the item
        /// is given when the purchaser reports it paid.
        /// </summary>
        public void Buy()
        {
            if (!CanBuy())
            {
                Debug.LogWarning("Can't buy `" + GetName() + "` yet");
                return;
            }
            foreach (ItemPrice price in Prices)
            {
                if (price.CanConsume())
                {
                    price.Consume();
                    return;
                }
            }
            Debug.LogWarning("Can't buy `" + GetName() + "`, none of its prices can be paid");
        }

        /// <summary>
        /// Whether the item may be bought now, whatever its prices.
        /// </summary>
        public virtual bool CanBuy()
        {
            return true;
        }

        /// <summary>
        /// The item is given before the purchase events fire, so listeners see the new balance.
        /// </summary>
        private void PriceConsumed(ItemPrice price)
        {
            Give();
            Events.InvokeItemPurchased(this);
            if (OnItemPurchased != null) OnItemPurchased(this);
        }
    }
}
