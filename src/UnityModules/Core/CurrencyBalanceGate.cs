/*
 * Gate that opens once a virtual currency's balance reaches a threshold, watching the currency
 * inventory's balance-change event only while closed.
 */
using UnityEngine;

namespace UnityModules.Core
{
    public class CurrencyBalanceGate : Gate
    {
        public CurrencyBalanceGate(string _Name, VirtualCurrency currency, int threshold)
            : base(_Name)
        {
            Currency = currency;
            Threshold = threshold;
            SubscribeToEvents();
        }

        public int Threshold { get; private set; }
        public VirtualCurrency Currency { get; private set; }

        public override void SubscribeToEvents()
        {
            // Listens to balance changes only while closed, once however often it is called; ForceOpen
            // removes the handler.
            Currency.Inventory.OnBalanceChanged -= OnBalanceChanged;
            if (!IsOpen()) Currency.Inventory.OnBalanceChanged += OnBalanceChanged;
        }
        public override void UnsubscribeFromEvents()
        {
            Currency.Inventory.OnBalanceChanged -= OnBalanceChanged;
        }

        private void OnBalanceChanged(InventoryItem item, int Amount)
        {
            // Compares the item's resulting balance, not the amount changed; with a threshold of
            // 100, a balance moving from 90 to 100 opens the gate.
            if (item.GetBalance() >= Threshold)
            {
                ForceOpen();
            }
        }

        // used in missions
        public override bool IsReadyToOpen()
        {
            // Looks only at the current balance and not at whether the gate is already open, so an
            // open gate can also report ready.
            if (Currency.Inventory.GetBalance() >= Threshold)
            {
                return true;
            }
            return false;
        }
    }
}
