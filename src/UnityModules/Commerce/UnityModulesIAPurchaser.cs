namespace UnityModules.Commerce
{
    /// <summary>
    /// Static front over one store backend. A paid purchase calls the market price's
    /// InvokeOnConsume, which gives the item; a purchase that is not paid raises OnBuyRequestFailed
    /// or OnBuyRequestCanceled with the product id.
    /// </summary>
    public abstract class UnityModulesIAPurchaser
    {
        private static UnityModulesIAPurchaser _Instance;

        public delegate void PurchaserInitialized();
        public delegate void PurchaserInitializeFailed(IAPurchaserInitializationFailureReason reason);
        public delegate void BuyRequestFailed(string ProductId);

        public static event PurchaserInitialized OnPurchaserInitialized;
        public static event PurchaserInitializeFailed OnPurchaserInitializeFailed;
        public static event BuyRequestFailed OnBuyRequestFailed;
        public static event BuyRequestFailed OnBuyRequestCanceled;

        public static UnityModulesIAPurchaser Instance
        {
            get
            {
                // The first access without a prior Activate installs the Unity IAP backend, which
                // still has no products until DefineMarketItemsAsProducts and InitializePurchaser run.
                if (_Instance == null)
                {
                    _Instance = new UnityIAPurchaser();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Replaces the current backend outright; products defined on the old one are not copied.
        /// </summary>
        public static void Activate<T>() where T : UnityModulesIAPurchaser, new()
        {
            _Instance = new T();
        }

        /// <summary>
        /// Collects the market prices of the items registered with StoreManager as the store's
        /// products, so it must run after the store is set up.
        /// </summary>
        public abstract void DefineMarketItemsAsProducts();

        public abstract void InitializePurchaser();

        public abstract void TriggerBuyRequest(string productId);

        protected static void TriggerOnPurchaserInitialized()
        {
            if (OnPurchaserInitialized != null) OnPurchaserInitialized();
        }

        protected static void TriggerOnPurchaserInitializeFailed(IAPurchaserInitializationFailureReason reason)
        {
            if (OnPurchaserInitializeFailed != null) OnPurchaserInitializeFailed(reason);
        }

        protected static void TriggerOnBuyRequestFailed(string productId)
        {
            if (OnBuyRequestFailed != null) OnBuyRequestFailed(productId);
        }

        protected static void TriggerOnBuyRequestCanceled(string productId)
        {
            if (OnBuyRequestCanceled != null) OnBuyRequestCanceled(productId);
        }
    }
}
