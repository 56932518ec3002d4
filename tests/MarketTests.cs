/*
 * Drives the market scene by invoking its store buttons' click handlers directly, then checks the
 * shared notification dialog and the points inventory balance. A purchase is billed only when
 * UnityPurchasing.PayNextPurchase is called before the tap; otherwise the payment fails and the
 * balance stays put. The no-ads test reads AdsManager's private static RemoveAdsStore field by
 * reflection so that it can turn ads back on for the tests that follow.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityModules.Core;
using UnityModules.DB;
using Xunit;

public class MarketTests
{
	static void Tap(string button)
	{
		Game.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// Checks that the notification shows the dictionary text for the key, then hides it, so the
	/// next tap starts from a hidden notification.
	/// </summary>
	static void AssertNotified(string key)
	{
		Assert.True(Dialogs.Notification.gameObject.activeSelf, "no notification for " + key);
		Assert.Equal(DictionaryManager.Get(key), Dialogs.Notification.Message.text);
		Dialogs.Notification.Hide();
	}

	[Fact]
	public void APackIsGivenOnlyWhenBillingPays()
	{
		Session.Load("market");
		InventoryItem points = FailedCoupStoreManager.Points.Inventory;
		int before = points.GetBalance();

		Tap("package1Buy");
		AssertNotified("payment_failed");
		Assert.Equal(before, points.GetBalance());

		// Only this call lets the next purchase through: package1 then adds 500 points, where the
		// unpaid tap before added none.
		UnityPurchasing.PayNextPurchase();
		Tap("package1Buy");
		AssertNotified("payment_success");
		Assert.Equal(before + 500, points.GetBalance());
	}

	[Fact]
	public void TheNoAdsPackStopsInterstitials()
	{
		Session.Load("market");
		Assert.False(AdsManager.RemovedAds());
		// Level exits as the levels make them: one of every INTERSTITIAL_ADS_INTERVAL shows an ad.
		int shown = InterstitialAd.ShownCount;
		// Up to 20 request-and-show rounds, stopping at the first one that shows an ad, so exactly
		// one more ad has been counted.
		for (int i = 0; i < 20 && InterstitialAd.ShownCount == shown; i++)
		{
			AdsManager.RequestAdMobInterstitial();
			AdsManager.ShowAdmobInterstitialIfPossible();
		}
		Assert.Equal(shown + 1, InterstitialAd.ShownCount);

		int points = FailedCoupStoreManager.Points.Inventory.GetBalance();
		UnityPurchasing.PayNextPurchase();
		Tap("package5_no_adsBuy");
		AssertNotified("payment_success");
		try
		{
			Assert.True(AdsManager.RemovedAds());
			Assert.Equal(points + 6000, FailedCoupStoreManager.Points.Inventory.GetBalance());
			// Twice the interval would show at least one more ad with ads on; the count staying at
			// shown + 1 proves they are off.
			for (int i = 0; i < 2 * GeneralSettings.InterstitialAdsShowInterval; i++)
			{
				AdsManager.RequestAdMobInterstitial();
				AdsManager.ShowAdmobInterstitialIfPossible();
			}
			Assert.Equal(shown + 1, InterstitialAd.ShownCount);
		}
		finally
		{
			// Other tests expect ads.
			var store = (BoolStorageItem)typeof(AdsManager).GetField("RemoveAdsStore", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			store.Set(false).Save();
		}
	}
}
