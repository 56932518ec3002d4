using System;

namespace UnityModules.Core
{
    /// <summary>
    /// One step of an upgrade chain, defined on its parent with Equippable.DefineUpgrade; the first
    /// step has no Previous.
    /// </summary>
    [Serializable]
    public class UpgradeVG : Equippable
    {
        public UpgradeVG(string Name, bool MultipleInstances, UpgradeVG _Previous)
            : base(Name, MultipleInstances)
        {
            Previous = _Previous;
        }

        public UpgradeVG Previous { get; private set; }

        /// <summary>
        /// A step is bought only once the previous one is owned.
        /// </summary>
        public override bool CanBuy()
        {
            return Previous == null || Previous.Inventory.GetBalance() > 0;
        }
    }
}
