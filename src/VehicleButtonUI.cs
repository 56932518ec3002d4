/*
 * Clicking calls a Rev vehicle through the scene manager when the definition allows it, then shows
 * the wait; re-enabling afterwards depends on VehiclesManager.CanCallCar.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleButtonUI : GameButtonUI
{

	public override void ClickedOnButton()
	{
		if (Definition == null || BridgesSceneManager.Instance == null)
			return;


		if (Definition.CanCall())
		{
			OnWaitingTimeEnded += OnWaitingTimeEndedCall;
			StartCoroutine(ShowWatingStatus(Definition.WaitTime));

			BridgesSceneManager.Instance.SendNewRev(Definition as VehicleDefinition, true);
			UpdateRemainingCountUI();
		}
	}

	void OnWaitingTimeEndedCall(GameButtonUI ButtonUI)
	{
		// Unsubscribing keeps each click's handler to a single run.
		OnWaitingTimeEnded -= OnWaitingTimeEndedCall;

		if (VehiclesManager.Instance.CanCallCar)
			ButtonUI.Button.interactable = true;
	}
}
