// Stand-in for the "Unity Logs Viewer" asset's Reporter (not to be had here): keeps the log, draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	/// <summary>The messages logged while this is enabled, oldest first.</summary>
	public List<string> Logs { get; } = new List<string>();

	void OnEnable()
	{
		Application.logMessageReceived += OnLogMessageReceived;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= OnLogMessageReceived;
	}

	void OnLogMessageReceived(string condition, string stackTrace, LogType type)
	{
		Logs.Add(condition);
	}

	public void OnGUIDraw()
	{
	}
}
