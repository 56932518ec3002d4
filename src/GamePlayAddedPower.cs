/*
 * Drives a charge bar for a special power. The bar fills toward the stored power balance divided
 * by 1000, and once it is full the power can be used. Each balance change restarts the fill
 * animation. Using the power zeroes the balance, drains the bar, and raises a static flag and an
 * enable event that other code watches. The flag and both events are static, so
 * TriggerOnAddedPowerDisabled clears the flag, and OnDestroy calls it.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

public class GamePlayAddedPower : MonoBehaviour 
{

	public delegate void AddedPowerDisable();
	/// <summary>
	/// Static, so subscribers stay attached after this object is destroyed unless they remove
	/// themselves.
	/// </summary>
	public static AddedPowerDisable OnAddedPowerDisabled;

	public delegate void AddedPowerEnable();
	public static AddedPowerEnable OnAddedPowerEnabled = null;

	/// <summary>
	/// Static, so the value carries across scene loads unless it is cleared through
	/// TriggerOnAddedPowerDisabled.
	/// </summary>
	public static bool IsUsingAddedPower = false;

	public UnityEngine.UI.Image ProgressBar;
	public GameObject Disabled;
	public GameObject Enabled;

	public AudioClip PowerUseClip;
	public AudioClip ChargeUpClip;

	AudioSourceItem ChargeUpAudioSource;

	public AudioClip EnableClip;

	private void Awake ()
	{
		// Starts in the locked state; Enable is reached only when the bar settles at full.
		Disable();

		ProgressBar.fillAmount = 0f;

		if (FailedCoupStoreManager.AddedPower != null)
		{
			FailedCoupStoreManager.AddedPower.Inventory.OnBalanceChanged += OnAddedPowerBalanceChanged;
		}
	}

	private void Start () 
	{
		StartCoroutine(AnimateProgress ());

		if (ChargeUpClip != null && AudioSourcesManager.Instance != null)
		{
			// The returned source is kept so AnimateProgress can stop the charge-up sound once the
			// bar settles.
			ChargeUpAudioSource = AudioSourcesManager.Instance.PlaySound(ChargeUpClip, 0.3f);
		}
	}

	public static void TriggerOnAddedPowerDisabled()
	{
		IsUsingAddedPower = false;

		if (OnAddedPowerDisabled != null)
		{
			OnAddedPowerDisabled();
		}
	}

	private void OnDestroy ()
	{
		// Clears the static flag so a destroyed bar does not leave the next level starting with
		// the power marked active.
		if (IsUsingAddedPower)
		{
			TriggerOnAddedPowerDisabled();
		}

		if (FailedCoupStoreManager.AddedPower != null)
		{
			FailedCoupStoreManager.AddedPower.Inventory.OnBalanceChanged -= OnAddedPowerBalanceChanged;
		}
	}

	private void OnAddedPowerBalanceChanged (UnityModules.Core.InventoryItem item, int Amount)
	{
		StartCoroutine(AnimateProgress ());
	}

	IEnumerator AnimateProgress ()
	{
		float NewValue = 0f;

		float MoveDelta = 0.25f;

		do
		{
			if (FailedCoupStoreManager.AddedPower != null)
			{
				// A balance of 1000 or more fills the bar: 250 gives 0.25, and 1500 clamps to 1.
				// If the store item is missing, the target stays 0.
				NewValue = FailedCoupStoreManager.AddedPower.Inventory.GetBalance() / 1000f;
				NewValue = Mathf.Clamp(NewValue, 0f, 1f);
			}

			// Moves at most 0.25 per second, so an empty bar takes about four seconds to fill
			// completely.
			ProgressBar.fillAmount = Mathf.MoveTowards(ProgressBar.fillAmount, NewValue, MoveDelta * Time.deltaTime);
			yield return null;
		}
		while (Mathf.Abs(NewValue - ProgressBar.fillAmount) > 0.005f);

		if (ChargeUpAudioSource != null)
		{
			ChargeUpAudioSource.Stop();
			ChargeUpAudioSource = null;
		}

		// Snaps to the exact target after stopping within 0.005 of it, so the equality check below
		// can match 1.
		ProgressBar.fillAmount = NewValue;

		if (ProgressBar.fillAmount == 1f)
		{
			Enable();
		}
	}

	void Enable ()
	{
		Enabled.SetActive(true);
		Disabled.SetActive(false);

		if (EnableClip != null && AudioSourcesManager.Instance != null)
		{
			AudioSourcesManager.Instance.PlaySound(EnableClip, 0.7f);
		}
	}

	void Disable ()
	{
		Disabled.SetActive(true);
		Enabled.SetActive(false);
	}

	public void UseAddedPower ()
	{
		if (IsUsingAddedPower)
		{
			return;
		}

		// Ignored while paused, before gameplay has started, or while a use is already active.
		if (GameSceneManager.GameIsPlaying == false || GameSceneManager.IsGamePlayStarted == false)
		{
			return;
		}

		Debug.Log("UseAddedPower @ " + Time.timeSinceLevelLoad);

		Disable();

		if (FailedCoupStoreManager.AddedPower != null)
		{
			// Zeroing the balance gives the coroutine started below a target of 0, so it drains
			// the bar back to empty.
			FailedCoupStoreManager.AddedPower.Inventory.SetBalance(0);
		}

		if (PowerUseClip != null && AudioSourcesManager.Instance != null)
		{
			AudioSourcesManager.Instance.PlaySound(PowerUseClip, 0.7f);
		}

		StartCoroutine(AnimateProgress ());

		// Set after the bar reset, so listeners of OnAddedPowerEnabled already see the flag as
		// true.
		IsUsingAddedPower = true;

		if (OnAddedPowerEnabled != null)
		{
			OnAddedPowerEnabled();
		}
	}
}
