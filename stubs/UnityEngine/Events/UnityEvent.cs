// Stand-in for the Unity engine (not rebuilt here): UnityEvent with runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		// Listeners added or removed during the call take effect on the next Invoke.
		public void Invoke() { foreach (var call in calls.ToArray()) call(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
	}
}
