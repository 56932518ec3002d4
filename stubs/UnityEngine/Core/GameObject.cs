// Stand-in for the Unity engine (not rebuilt here): GameObject with its components and activation.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static GameObject adding;
		internal readonly List<Component> components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool isAsset;   // a prefab/asset hierarchy: no messages, never unloaded, not found
		internal bool kept;      // DontDestroyOnLoad
		Transform m_transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_name = name;
			isAsset = EngineLoop.buildingAsset > 0;
			adding = this;
			m_transform = new Transform();
			adding = null;
			components.Add(m_transform);
			if (!isAsset) EngineLoop.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept as the tag here; Unity rejects a tag not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf => m_activeSelf;

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Lifecycle.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType) => AddComponent(componentType, true);

		internal Component AddComponent(Type type, bool notify)
		{
			// Unity logs an error and returns null when a second Transform is added; here the
			// existing one is returned. A RectTransform replaces a plain Transform, as in Unity.
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
				return m_transform;
			}
			if (notify)
				foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
					if (typeof(Component).IsAssignableFrom(rc.m_Type0) && GetComponent(rc.m_Type0) == null)
						AddComponent(rc.m_Type0, true);
			adding = this;
			var c = (Component)Activator.CreateInstance(type, true);
			adding = null;
			c.gameObject = this;
			components.Add(c);
			if (isAsset) return c;
			if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			if (notify)
			{
				c.OnEngineAdded();
				if (c is MonoBehaviour m) Lifecycle.Activate(m);
			}
			return c;
		}

		// A RectTransform takes the Transform's place, keeping its parent, children and local values.
		internal void ReplaceTransform(Transform t)
		{
			Transform old = m_transform;
			t.gameObject = this;
			t.CopyLocal(old);
			t.m_parent = old.m_parent;
			if (t.m_parent != null) t.m_parent.children[t.m_parent.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (Transform child in t.children) child.m_parent = t;
			old.children.Clear();
			old.destroyed = true;
			components[0] = t;
			m_transform = t;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		// The object itself is always searched; below it, only children that are active themselves (as Unity documents).
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, includeInactive, list);
		}
	}
}
