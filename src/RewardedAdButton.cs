/*
 * Hides this object at Awake when no rewarded ad is ready; the check runs only once.
 */
using UnityEngine;

public class RewardedAdButton : MonoBehaviour {
	private void Awake () {
		if (!AdsManager.IsRewardedAdReady ()) {
			gameObject.SetActive (false);
		}
	}
}
