using UnityEngine;
using UnityModules.Core;
using UnityModules.Commerce;

/// <summary>
/// Market: each pack button buys a pack of the Packs category by its name. The store answers
/// through the pack's purchase event or the purchaser's failure events; the handlers are removed
/// on every answer and in OnDestroy, so no static event keeps calling into a destroyed scene object.
/// </summary>
public class MarketSceneManager : BaseSceneManager
{
    private PurchasableVirtualItem PendingPack;

    public void BuyPack(string Name)
    {
        PurchasableVirtualItem Pack = null;
        foreach (PurchasableVirtualItem item in FailedCoupStoreManager.PacksCategory.GetPurchasableVirtualItems())
        {
            if (item.GetName() == Name)
            {
                Pack = item;
            }
        }
        if (Pack == null)
        {
            Debug.LogWarning("No pack named `" + Name + "`");
            return;
        }

        // A second tap before the answer replaces the first request's handlers.
        Unsubscribe();
        PendingPack = Pack;
        PendingPack.OnItemPurchased += OnPackPurchased;
        UnityModulesIAPurchaser.OnBuyRequestFailed += OnBuyRequestFailed;
        UnityModulesIAPurchaser.OnBuyRequestCanceled += OnBuyRequestCanceled;
        Pack.Buy();
    }

    void OnPackPurchased(PurchasableVirtualItem item)
    {
        Unsubscribe();
        // The no-ads pack is bought once and removes ads for good.
        if (item.GetName() == "package5_no_ads")
        {
            AdsManager.RemoveAds();
        }
        Dialogs.Notification.SetText(DictionaryManager.Get("payment_success"))
            .Show();
    }

    void OnBuyRequestFailed(string ProductId)
    {
        Unsubscribe();
        Dialogs.Notification.SetText(DictionaryManager.Get("payment_failed"))
            .Show();
    }

    void OnBuyRequestCanceled(string ProductId)
    {
        Unsubscribe();
        Dialogs.Notification.SetText(DictionaryManager.Get("payment_canceled"))
            .Show();
    }

    void Unsubscribe()
    {
        if (PendingPack != null)
        {
            PendingPack.OnItemPurchased -= OnPackPurchased;
            PendingPack = null;
        }
        UnityModulesIAPurchaser.OnBuyRequestFailed -= OnBuyRequestFailed;
        UnityModulesIAPurchaser.OnBuyRequestCanceled -= OnBuyRequestCanceled;
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }
}
