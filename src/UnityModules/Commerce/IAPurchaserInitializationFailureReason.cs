/*
 * Why the store purchaser could not start, passed to OnPurchaserInitializeFailed listeners.
 */
namespace UnityModules.Commerce
{
    public enum IAPurchaserInitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
