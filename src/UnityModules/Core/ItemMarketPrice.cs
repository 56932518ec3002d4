using UnityEngine;
using UnityModules.Commerce;
namespace UnityModules.Core
{
    /// <summary>
    /// A price paid in real money through the store's in-app purchase flow.
    /// </summary>
    public class ItemMarketPrice : ItemPrice
    {
        public UnityModulesIAPProductType MarketPriceType;

        /// <summary>
        /// The name of the market product
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The price of the item
        /// </summary>
        public float Price
        {
            get;
            private set;
        }
        public string isoCurrencyCode { get; private set; }
        public string localizedDescription { get; private set; }
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }

        /// <summary>
        /// Intializes a market price for the specified product with a specified price
        /// </summary>
        /// <param name="name">The id of the market product</param>
        /// <param name="price">The price of this item</param>
        public ItemMarketPrice(string name, float price)
        {
            // The transaction type is set here, and the three-argument overload chains into this
            // constructor so both set it.
            this.TransactionType = TransactionType.Market;
            this.Name = name;
            this.Price = price;
        }
        public ItemMarketPrice(string name, float price, UnityModulesIAPProductType marketPriceType)
            : this(name, price)
        {
            this.MarketPriceType = marketPriceType;
        }

        /// <summary>
        /// Determines whether this price can be consumed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> always.
        /// </returns>
        public override bool CanConsume()
        {
            // The store decides whether a real-money purchase goes through, so it is never blocked
            // locally.
            return true;
        }

        /// <summary>
        /// Starts a market purchase for this item.
        /// </summary>
        public override void Consume()
        {
            if (!CanConsume())
            {
                return;
            }
            
            Debug.Log("real money consume");
            // This only starts the purchase. It does not call InvokeOnConsume, so any consume
            // notification has to come from outside this class.
            UnityModulesIAPurchaser.Instance.TriggerBuyRequest(this.Name);

        }

        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        /// A string that stands for this class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "MarketPrice." + GetName();
        }

        /// <summary>
        /// Overwrites the configured price with the store's figures, e.g. Price 0.99 with
        /// localizedPriceString "$0.99".
        /// </summary>
        public void SetMetaData(float _Price, string _isoCurrencyCode, string _localizedPriceString, string _localizedTitle, string _localizedDescription)
        {
            this.isoCurrencyCode = _isoCurrencyCode;
            this.Price = _Price;
            this.localizedDescription = _localizedDescription;
            this.localizedTitle = _localizedTitle;
            this.localizedPriceString = _localizedPriceString;

        }
    }
}
