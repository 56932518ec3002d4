/*
 * Keeps ad state in static members: a saved remove-ads flag, a Unity Ads rewarded placement and
 * one AdMob interstitial. ShowRewardedAd reports its outcome through the static success or cancel
 * delegates. Interstitials are paced by AdShowCounter against
 * GeneralSettings.InterstitialAdsShowInterval: RequestAdMobInterstitialIfNeeded loads one just
 * before the call that will reach the interval, and ShowAdmobInterstitialIfPossible counts calls
 * and shows the loaded ad when the interval is reached. The store is created in Awake, so an
 * AdsManager must have woken before RemovedAds, RemoveAds or ShowAdmobInterstitialIfPossible run.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {

	public delegate void RewardedVideoCancel ();
	public static RewardedVideoSuccess OnRewardedVideoSuccess;
	public delegate void RewardedVideoSuccess ();
	/// <summary>
	/// Raised when the rewarded video is skipped, fails, or is not ready to show.
	/// </summary>
	public static RewardedVideoCancel OnRewardedVideoCancel;

	private static string RewardedAdPlacementName = "rewardedVideo";

	private static string AdMob_AndroidAdUnit = "ca-app-pub-0000000000000000/0000000000";
	private static string AdMob_iOSAdUnit = "ca-app-pub-0000000000000000/0000000000";

	private static UnityModules.DB.BoolStorageItem RemoveAdsStore;

	private static InterstitialAd interstitial;

	// This variable shows, how many interstitial we should skip, before showing
	private static int AdShowCounter = 0;

	// Unity Ads
	private void Awake () {
		RemoveAdsStore = new UnityModules.DB.BoolStorageItem ("remove_ads");
	}

	public static bool RemovedAds () {
		return RemoveAdsStore.Get ();
	}

	public static void RemoveAds () {
		RemoveAdsStore.Set (true).Save ();
	}

	public static bool IsRewardedAdReady () {
		return Advertisement.IsReady (RewardedAdPlacementName);
	}

	public static void ShowRewardedAd () {
		//Configure options with the callback coming with the result of the ad.
		ShowOptions options = new ShowOptions ();
		options.resultCallback = (result) => {
			switch (result) {
				// A finished video lowers the count by 2: with an interval of 3 and a count of 1,
				// the count goes to -1, so four ShowAdmobInterstitialIfPossible calls pass before
				// the next interstitial instead of two.
				case ShowResult.Finished:
					// We have to compensate the add to the previous ads (-2)
					AdShowCounter -= 2;

					if (OnRewardedVideoSuccess != null) {
						OnRewardedVideoSuccess ();
					}
					Debug.Log ("Video completed. User rewarded credits.");
					break;
				case ShowResult.Skipped:
					if (OnRewardedVideoCancel != null) {
						OnRewardedVideoCancel ();
					}
					Debug.LogWarning ("Video was skipped.");
					break;
				case ShowResult.Failed:
					if (OnRewardedVideoCancel != null) {
						OnRewardedVideoCancel ();
					}
					Debug.LogError ("Video failed to show.");
					break;
			}
		};
		if (IsRewardedAdReady ()) {
			Debug.Log ("unity advertisement is ready");
			Advertisement.Show (RewardedAdPlacementName, options);
		} else {
			// Reporting a cancel here means a caller waiting on the result still hears back when
			// nothing can be shown.
			if (OnRewardedVideoCancel != null) {
				OnRewardedVideoCancel ();
			}
			Debug.Log ("unity advertisement is not ready");
		}
	}

	// Admob
	private static void CreateAdmobInterstitial () {
		Debug.Log ("CreateAdmobInterstitial");

		interstitial = new InterstitialAd (AdMob_AndroidAdUnit);
	}

	public static void RequestAdMobInterstitialIfNeeded () {
		// Loads one call ahead: with an interval of 3 and a count of 2, the next
		// ShowAdmobInterstitialIfPossible raises the count to 3 and shows, so the ad is requested
		// now.
		if (AdShowCounter + 1 >= GeneralSettings.InterstitialAdsShowInterval) {
			RequestAdMobInterstitial ();
		}
	}

	public static void ShowAdmobInterstitialIfPossible () {
		// The no-ads pack stops interstitials for good.
		if (RemovedAds ()) return;
		AdShowCounter++;
		if (AdShowCounter >= GeneralSettings.InterstitialAdsShowInterval) {
			AdShowCounter = 0;
			ShowAdmobInterstitial ();
		}
	}

	public static void RequestAdMobInterstitial () {
		Debug.Log ("RequestAdMobInterstitial");
		if (interstitial == null) {
			CreateAdmobInterstitial ();
		}

		AdRequest request = new AdRequest.Builder ().Build ();

		// Removing before adding keeps each handler attached once on the reused interstitial,
		// however many times this runs; removing a handler that is not attached does nothing.
		interstitial.OnAdFailedToLoad -= OnAdFailedToLoad;
		interstitial.OnAdOpening -= OnAdOpening;
		interstitial.OnAdClosed -= OnAdClosed;

		interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
		interstitial.OnAdOpening += OnAdOpening;
		interstitial.OnAdClosed += OnAdClosed;

		interstitial.LoadAd (request);
	}

	private static void OnAdClosed (object sender, System.EventArgs e) {
		Debug.Log ("OnAdClosed");
	}

	private static void OnAdOpening (object sender, System.EventArgs e) {
		Debug.Log ("OnAdOpening");
	}

	private static void OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e) {
		Debug.Log ("OnAdFailedToLoad, message: " + e.Message);
	}

	public static void ShowAdmobInterstitial () {
		Debug.Log ("ShowAdmobInterstitial is called");
		// Shows nothing when no ad has loaded; the caller has already reset the count, so that
		// turn is skipped.
		if (interstitial != null && interstitial.IsLoaded ()) {
			Debug.Log ("interstitial.Show() is called");

			interstitial.Show ();
		}
	}

	private static void ShowAdmobInterstitialOnLoaded (object sender, System.EventArgs e) {
		Debug.Log ("ShowAdmobInterstitialOnLoaded");
		interstitial.OnAdLoaded -= ShowAdmobInterstitialOnLoaded;
		ShowAdmobInterstitial ();
	}
}
