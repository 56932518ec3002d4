using UnityEngine;

namespace UnityModules.Core
{
    public class ItemVirtualPrice : ItemPrice
    {
        /// <summary>
        /// The currency to use to pay
        /// </summary>
        public VirtualCurrency Currency
        {
            get;
            private set;
        }

        /// <summary>
        /// The price for this item
        /// </summary>
        public int Price
        {
            get;
            private set;
        }

         /// <summary>
        /// Intializes a price of a virtual item that has its value stated
        /// in a virtual currency.
        /// </summary>
        /// <param name="currency">The currency to use to pay</param>
        /// <param name="price">The value
        /// for the item in the specific virtual currency.
        /// </param>
        public ItemVirtualPrice(VirtualCurrency currency, int price)
        {
            this.TransactionType = TransactionType.VirtualCurrency;
            this.Currency = currency;
            this.Price = price;
        }

        /// <summary>
        /// Determines whether the currency balance covers this price.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the balance is at least the price; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConsume() 
        {
            // The balance must be at least the price, e.g. balance 100 and price 100 is allowed,
            // leaving 0.
            if (Currency.Inventory.GetBalance() >= Price)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decreases the currency balance by this price.
        /// </summary>
        public override void Consume()
        {
            if (!CanConsume())
            {
                return;
            }
            // InvokeOnConsume is called right after Decrease without rechecking. With a negative
            // Price, Decrease raises the balance.
            Currency.Inventory.Decrease(Price);
            InvokeOnConsume();
        }

        /// <summary>
        /// Gets the name of that identify the currency that this price is express in.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return Currency.GetName();
        }

        /// <summary>
        /// A string that stands for this class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "VirtualPrice." + GetName();
        }
    }
}
