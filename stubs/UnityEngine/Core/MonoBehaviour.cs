// Stand-in for the Unity engine (not rebuilt here): MonoBehaviour and its coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Starts and stops coroutines kept in EngineLoop.coroutines, matching each one by its owner
	/// and by its enumerator, method name or handle.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by the core.
		internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!isLiveAndActive) return Coroutine.Start(this, null, methodName); // logs the error, returns null
			var routine = (IEnumerator)m.Invoke(this, null);
			return Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
				if (c.owner == this && c.routine == routine) c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
				if (c.owner == this && c.methodName == methodName) c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
				if (c.owner == this) c.Stop();
		}

		internal bool isLiveAndActive => alive && !gameObject.isAsset && gameObject.activeInHierarchy;
	}
}
