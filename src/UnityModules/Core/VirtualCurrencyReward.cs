/*
 * Reward that adds a fixed amount to a virtual currency's inventory, subject to the reward's own
 * schedule, and then records the give.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityModules.Core
{
    public class VirtualCurrencyReward : Reward
    {
        public VirtualCurrency Currency;
        public int Amount;
        public VirtualCurrencyReward(string _Name, VirtualCurrency _Currency, int _Amount)
            : base(_Name)
        {
            Currency = _Currency;
            Amount = _Amount;
        }

        public override void Give()
        {
            if (!CanGive()) return;
            Currency.Inventory.Increase(Amount);
            StoreAsGiven();
        }
    }
}
