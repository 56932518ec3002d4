using UnityEngine;

namespace UnityModules.Core
{
    /// <summary>
    /// Describes the general properties that all item prices must have.
    /// </summary>
    public abstract class ItemPrice
    {
        /// <summary>
        /// Raised after a price has actually been paid.
        /// </summary>
        public delegate void ConsumeDelegate(ItemPrice price);


        public ConsumeDelegate OnConsume;

        /// <summary>
        /// Gets the type of the transaction that is associated with consuming this item,
        /// since a price can be a virtual currency or a market item for instance.
        /// </summary>
        /// <value>
        /// The type of the transaction.
        /// </value>
        public TransactionType TransactionType;

        /// <summary>
        /// Determines whether this price can currently be consumed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this price can be consumed; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool CanConsume();

        /// <summary>
        /// Consumes this price.
        /// </summary>
        public abstract void Consume();

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public abstract string GetName();

        /// <summary>
        /// Prevents a default instance of the <see cref="ItemPrice"/> class from being created.
        /// </summary>
        protected ItemPrice()
        {
        }

        /// <summary>
        /// Subclasses call this once payment succeeds.
        /// </summary>
        public void InvokeOnConsume()
        {
            if (OnConsume != null)
            {
                OnConsume(this);
            }
        }
    }

}
