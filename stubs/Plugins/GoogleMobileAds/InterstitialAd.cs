// Stand-in for the Google Mobile Ads plug-in (not rebuilt): an interstitial loads at once and shows in full.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		/// <summary>Stand-in only: interstitials shown since start (a test may reset it).</summary>
		public static int ShownCount;

		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // never raised: loading always succeeds here
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>A loaded ad is shown once, opening and closing at once.</summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			ShownCount++;
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	/// <summary>Only named by CustomNativeEventArgs in src.</summary>
	public class CustomNativeTemplateAd
	{
	}
}
