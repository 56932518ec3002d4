/*
 * Drag-driven button: drag start shows a pooled tool, and a successful drop counts it as active,
 * starts the wait and marks the definition called.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleToolButtonUI : GameButtonUI
{
	VehicleTool VehicleTool;

	public void DragStarted()
	{
        if(Button.interactable)
            VehicleTool = VehiclesToolsManager.Instance.ShowVehicleTool(Definition as VehicleToolDefinition);
	}
	public void DragEnded()
	{
        
        if (VehicleTool != null && Button.interactable && VehicleTool.Dropped())
		{
			VehiclesToolsManager.CurrentActiveTools++;
			OnWaitingTimeEnded += OnWaitingTimeEndedCall;
			StartCoroutine(ShowWatingStatus(Definition.WaitTime));
			Definition.CalledItemDefinition();
			UpdateRemainingCountUI();
		}
	}

	public void OnDrag()
	{
	}
	void OnWaitingTimeEndedCall(GameButtonUI ButtonUI)
	{
		OnWaitingTimeEnded -= OnWaitingTimeEndedCall;
		// Uses the same limit of 3 at which VehiclesToolsManager disables all tool buttons.
		if(VehiclesToolsManager.CurrentActiveTools < 3)
			ButtonUI.Button.interactable = true;
	}


}
