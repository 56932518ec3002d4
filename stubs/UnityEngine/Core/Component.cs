// Stand-in for the Unity engine (not rebuilt here): Component, Behaviour and the attributes scripts use.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject m_gameObject;

		public Component() { m_gameObject = GameObject.adding; }

		public GameObject gameObject { get => m_gameObject; internal set => m_gameObject = value; }
		public Transform transform => m_gameObject?.transform;
		/// <summary>
		/// Any tag string is compared here; Unity reports an error for a tag not defined in the
		/// project.
		/// </summary>
		public bool CompareTag(string tag) => m_gameObject.tag == tag;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);

		// Engine-side setup/teardown for stand-in components, called when created on / removed from a live object.
		internal virtual void OnEngineAdded() { }
		internal virtual void OnEngineRemoved() { }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public virtual bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled => alive && m_enabled && gameObject.activeInHierarchy;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public enum Space { World, Self }
}
