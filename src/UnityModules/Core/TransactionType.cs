/*
 * How a price is paid: with virtual currency or through the store.
 */
namespace UnityModules.Core
{
    public enum TransactionType
    {
        VirtualCurrency,
        Market
    }
}
