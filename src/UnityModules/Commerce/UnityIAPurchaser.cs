/*
 * Connects the static purchaser front to Unity IAP. DefineMarketItemsAsProducts collects the
 * Market prices of every registered item into MarketPrices, keyed by price name, and adds each one
 * to a builder as a store product. InitializePurchaser needs that builder, so it must run
 * afterwards. When the store answers, OnInitialized keeps the controller that TriggerBuyRequest
 * depends on and copies the store's localized figures into the matching prices. Paid purchases
 * reach the price's InvokeOnConsume, and unpaid ones are raised as failed or canceled events by
 * product id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityModules.Core;

namespace UnityModules.Commerce
{
    /// <summary>
    /// Purchaser over Unity IAP; the product id of a market price is its name.
    /// </summary>
    public class UnityIAPurchaser : UnityModulesIAPurchaser, IStoreListener
    {
        /// <summary>
        /// Made by DefineMarketItemsAsProducts and null before it runs.
        /// </summary>
        private ConfigurationBuilder Builder;
        /// <summary>
        /// Stays null until the store reports it is initialized; TriggerBuyRequest reads null as
        /// not ready.
        /// </summary>
        private IStoreController Controller;
        /// <summary>
        /// Assigning by key means a second market price with the same name replaces the first in
        /// this map.
        /// </summary>
        private Dictionary<string, ItemMarketPrice> MarketPrices = new Dictionary<string, ItemMarketPrice>();

        public override void DefineMarketItemsAsProducts()
        {
            // Each call starts a new builder, so products added by an earlier call are not part of
            // it.
            Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (PurchasableVirtualItem item in StoreManager.GetPurchasableVirtualItems())
            {
                foreach (ItemPrice price in item.GetPrices())
                {
                    // Virtual-currency prices are paid inside the game and never become store
                    // products.
                    if (price.TransactionType != TransactionType.Market)
                    {
                        continue;
                    }
                    ItemMarketPrice marketPrice = price as ItemMarketPrice;
                    MarketPrices[marketPrice.GetName()] = marketPrice;
                    // Only Nonconsumable maps to a non-consumable product; every other type is
                    // added as consumable.
                    if (marketPrice.MarketPriceType == UnityModulesIAPProductType.Nonconsumable)
                    {
                        Builder.AddProduct(marketPrice.GetName(), ProductType.NonConsumable);
                    }
                    else
                    {
                        Builder.AddProduct(marketPrice.GetName(), ProductType.Consumable);
                    }
                }
            }
        }

        public override void InitializePurchaser()
        {
            // The answer comes later, through OnInitialized or OnInitializeFailed on this object
            // as the store listener.
            UnityPurchasing.Initialize(this, Builder);
        }

        /// <summary>
        /// Before the store is initialized, or for an id that is not a product, the request fails
        /// at once.
        /// </summary>
        public override void TriggerBuyRequest(string productId)
        {
            if (Controller == null || !MarketPrices.ContainsKey(productId))
            {
                Debug.LogWarning("Can't buy `" + productId + "`, the store is not initialized or has no such product");
                TriggerOnBuyRequestFailed(productId);
                return;
            }
            // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
            Controller.InitiatePurchase(productId);
        }

        /// <summary>
        /// Overwrites each market price with the store's figures before reporting success.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Controller = controller;
            // Store products with no matching market price are left alone.
            foreach (Product product in controller.products.all)
            {
                ItemMarketPrice price;
                if (MarketPrices.TryGetValue(product.definition.id, out price))
                {
                    // The store gives the price as a decimal, which is narrowed to float here.
                    price.SetMetaData((float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode,
                        product.metadata.localizedPriceString, product.metadata.localizedTitle, product.metadata.localizedDescription);
                }
            }
            // Raised after the prices are updated, so listeners already read the store's figures.
            TriggerOnPurchaserInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Purchaser initialization failed: " + error);
            // Each listed reason maps to the reason of the same name; any other value only logs
            // the warning and raises no event.
            switch (error)
            {
                case InitializationFailureReason.PurchasingUnavailable:
                    TriggerOnPurchaserInitializeFailed(IAPurchaserInitializationFailureReason.PurchasingUnavailable);
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    TriggerOnPurchaserInitializeFailed(IAPurchaserInitializationFailureReason.NoProductsAvailable);
                    break;
                case InitializationFailureReason.AppNotKnown:
                    TriggerOnPurchaserInitializeFailed(IAPurchaserInitializationFailureReason.AppNotKnown);
                    break;
            }
        }

        /// <summary>
        /// Called by the store for a paid purchase only.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            ItemMarketPrice price;
            if (MarketPrices.TryGetValue(e.purchasedProduct.definition.id, out price))
            {
                // An id with no market price gives nothing, yet the purchase is still reported
                // complete.
                price.InvokeOnConsume();
            }
            // Complete tells the store this purchase is finished, so it is not handed back again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase of `" + product.definition.id + "` failed: " + reason);
            // A purchase the user cancelled is raised as canceled; every other reason counts as a
            // failure.
            if (reason == PurchaseFailureReason.UserCancelled)
            {
                TriggerOnBuyRequestCanceled(product.definition.id);
            }
            else
            {
                TriggerOnBuyRequestFailed(product.definition.id);
            }
        }
    }
}
