namespace UnityModules.Core
{
    /// <summary>
    /// A currency whose balance is an InventoryItem stored under the currency's name.
    /// </summary>
    public class VirtualCurrency
    {
        private string Name;

        public VirtualCurrency(string _Name)
        {
            Name = _Name;
            Inventory = new InventoryItem(Name);
        }

        public InventoryItem Inventory { get; private set; }

        public string GetName()
        {
            return Name;
        }
    }
}
