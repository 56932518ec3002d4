/*
 * Gate that opens on the first purchase of a purchasable virtual item, through the item's
 * OnItemPurchased event.
 */
using UnityEngine;

namespace UnityModules.Core
{
    public class PurchasableGate : Gate
    {
        public PurchasableGate(string _Name, PurchasableVirtualItem pvi)
            : base(_Name)
        {
            PVI = pvi;
            SubscribeToEvents();
        }

        public PurchasableVirtualItem PVI { get; private set; }

        public override void SubscribeToEvents()
        {
            // The first purchase of the item opens the gate; a second call does not subscribe twice.
            PVI.OnItemPurchased -= PVI_OnItemPurchased;
            if (!IsOpen()) PVI.OnItemPurchased += PVI_OnItemPurchased;
        }

        private void PVI_OnItemPurchased(PurchasableVirtualItem item)
        {
            // Any purchase event opens the gate; the item passed in is not checked.
            ForceOpen();
        }

        public override void UnsubscribeFromEvents()
        {
            PVI.OnItemPurchased -= PVI_OnItemPurchased;
        }

        public void Purchase()
        {
            // Does not open the gate itself; opening happens only through the OnItemPurchased
            // handler while the gate is closed.
            PVI.Buy();
        }
    }
}
