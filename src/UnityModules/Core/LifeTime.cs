namespace UnityModules.Core
{
    /// <summary>
    /// An item the player keeps once bought; each Give adds one to its balance.
    /// </summary>
    public class LifeTime : PurchasableVirtualItem
    {
        public LifeTime(string Name) : base(Name)
        {
        }

        public override PurchasableVirtualItem Give()
        {
            Inventory.Increase();
            return this;
        }
    }
}
