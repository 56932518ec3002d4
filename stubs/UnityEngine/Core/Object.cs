// Stand-in for the Unity engine (not rebuilt here): Object with fake-null, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object and each ShallowCopy a new instance id, and lets components read and write
	/// their GameObject's name. Destroyed objects, and components of destroyed GameObjects, compare
	/// equal to null. Destroy queues objects for EngineLoop's end of frame, and FindObjectsOfType
	/// skips dead or inactive objects.
	/// </summary>
	public class Object
	{
		static int nextInstanceId;
		int instanceId = ++nextInstanceId;
		internal string m_name;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject?.m_name : m_name; }
			set { if (this is Component c) { if (c.gameObject != null) c.gameObject.m_name = value; } else m_name = value; }
		}

		public int GetInstanceID() => instanceId;

		// Unity's "fake null": a destroyed or unloaded object equals null.
		internal bool alive => !destroyed && (!(this is Component c) || (c.gameObject != null && !c.gameObject.destroyed));

		public static bool operator ==(Object x, Object y)
		{
			if (x is null) return y is null || !y.alive;
			if (y is null) return !x.alive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => exists != null;

		public override bool Equals(object other) => other is Object o ? this == o : other == null && !alive;
		public override int GetHashCode() => instanceId;
		public override string ToString() => alive ? (name ?? "") + " (" + GetType().FullName + ")" : "null";

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);

		public static T Instantiate<T>(T original, Transform parent) where T : Object =>
			(T)Cloner.Instantiate(original, parent, false);

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false);

		// Destroyed at the end of the current frame, as in Unity.
		public static void Destroy(Object obj)
		{
			if (obj != null) EngineLoop.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else go.kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (!go.alive || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t && c.alive) found.Add(t);
			}
			return found.ToArray();
		}

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			return copy;
		}
	}
}
