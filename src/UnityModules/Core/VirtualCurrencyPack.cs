namespace UnityModules.Core
{
    /// <summary>
    /// A purchasable amount of a currency: Give adds the amount to the currency's balance and
    /// leaves the pack's own balance unchanged.
    /// </summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        private VirtualCurrency Currency;
        private int Amount;

        public VirtualCurrencyPack(string Name, VirtualCurrency _Currency, int _Amount) : base(Name)
        {
            Currency = _Currency;
            Amount = _Amount;
        }

        public override PurchasableVirtualItem Give()
        {
            Currency.Inventory.Increase(Amount);
            return this;
        }
    }
}
