/*
 * Fills the finish screen when it is enabled. The healed share of hit points picks the lose or win
 * panel by GeneralSettings.WinThreshold, and that panel gets its counts, percent text and slider.
 * The rewarded-ad offer shows only when an ad is ready and ParliamentSceneManager reports none
 * used yet; on a win it is offered only below 90%.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParliamentFinishUI : GameFinishUI {
	public Text LoseHealedCount;
	public Text LoseNotHealedCount;
	public Slider LoseProgressPercentSlider;
	public Text LoseProgressPercent;
	public GameObject LoseRewardedAdObjectWrapper;

	public Text WinHealedCount;
	public Text WinNotHealedCount;
	public Slider WinProgressPercentSlider;
	public Text WinProgressPercent;
	public GameObject WinRewardedAdObjectWrapper;

	private void Awake () {
		FinishUIAwake ();
	}

	private void OnDisable () {
		FinisUIDisabled ();
	}

	private void OnEnable () {
		if (ParliamentSceneManager.Instance == null) {
			return;
		}

		// Integer math truncates: 37 healed of 50 hit points gives 3700 / 50 = 74; multiplying
		// before dividing keeps the percent from collapsing to 0.
		int ProgressPercent = 100 * ParliamentSceneManager.Instance.HealedPointsCount / ParliamentSceneManager.Instance.HitPointsCount;
		FinisUIEnabled (ProgressPercent);
		if (ProgressPercent < GeneralSettings.WinThreshold) {
			LoseHealedCount.text = ParliamentSceneManager.Instance.HealedPointsCount.ToString ();
			LoseNotHealedCount.text = ParliamentSceneManager.Instance.DestroyedPointsCount.ToString ();
			LoseProgressPercent.text = ProgressPercent.ToString () + "%";
			LoseProgressPercentSlider.value = ProgressPercent;
			if (ParliamentSceneManager.Instance.HasUsedRewardedAd || !AdsManager.IsRewardedAdReady ()) {
				LoseRewardedAdObjectWrapper.SetActive (false);
			} else {
				LoseRewardedAdObjectWrapper.SetActive (true);
			}
		} else {
			WinHealedCount.text = ParliamentSceneManager.Instance.HealedPointsCount.ToString ();
			WinNotHealedCount.text = ParliamentSceneManager.Instance.DestroyedPointsCount.ToString ();
			WinProgressPercent.text = ProgressPercent.ToString () + "%";
			WinProgressPercentSlider.value = ProgressPercent;

			if (WinRewardedAdObjectWrapper != null) {
				if (ProgressPercent < 90) {
					if (ParliamentSceneManager.Instance.HasUsedRewardedAd || !AdsManager.IsRewardedAdReady ()) {
						WinRewardedAdObjectWrapper.SetActive (false);
					} else {
						WinRewardedAdObjectWrapper.SetActive (true);
					}
				} else {
					WinRewardedAdObjectWrapper.SetActive (false);
				}
			}
		}
	}
}
