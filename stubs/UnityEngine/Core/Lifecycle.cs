// Stand-in for the Unity engine (not rebuilt here): messages by name and the Awake/OnEnable/OnDisable/OnDestroy rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// Finds a method by name and parameter count, private and inherited private ones too.
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name, argc), out MethodInfo found)) return found;
				for (Type t = type; t != null && found == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
				cache[(type, name, argc)] = found;
				return found;
			}
		}

		// Calls the message on one script; exceptions are logged, as Unity does. False when it has no such method.
		internal static bool Invoke(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m == null && args.Length > 0) { m = Find(mb.GetType(), name, 0); args = Array.Empty<object>(); }
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, args.Length == 0 ? null : args);
				if (r is IEnumerator routine && mb.isLiveAndActive) mb.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
			return true;
		}

		// Sends a message to every script on the component's GameObject (if active), enabled or not.
		internal static void Send(Component c, string name, params object[] args)
		{
			GameObject go = c.gameObject;
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component other in go.components.ToArray())
				if (other is MonoBehaviour mb && mb.alive) Invoke(mb, name, args);
		}
	}

	internal static class Lifecycle
	{
		static bool Quiet => EngineLoop.suspend > 0;
		static bool Live(GameObject go) => go != null && !go.isAsset && !go.destroyed;

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Messages.Invoke(mb, "Awake"); }
			if (mb.alive && mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
			{
				mb.enableSent = true;
				Messages.Invoke(mb, "OnEnable");
			}
		}

		// After AddComponent on a live, active object.
		internal static void Activate(MonoBehaviour mb)
		{
			if (!Quiet && Live(mb.gameObject) && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		// Awake (once) and OnEnable, object by object, on everything active under go.
		internal static void ActivateTree(GameObject go)
		{
			if (Quiet || !Live(go) || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.alive && go.activeInHierarchy) Wake(mb);
			foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
		}

		// go has just become inactive in the hierarchy: OnDisable, and its coroutines stop.
		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.enableSent) { mb.enableSent = false; Messages.Invoke(mb, "OnDisable"); }
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.m_activeSelf) DeactivateTree(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (!Live(go)) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) ActivateTree(go);
			else DeactivateTree(go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!Live(mb.gameObject) || !mb.gameObject.activeInHierarchy) return;
			if (!mb.enabled && mb.enableSent) { mb.enableSent = false; Messages.Invoke(mb, "OnDisable"); }
			else if (mb.enabled && !mb.enableSent && mb.awoken && !Quiet) { mb.enableSent = true; Messages.Invoke(mb, "OnEnable"); }
		}

		/// <summary>
		/// Destroying a Transform here tears down its whole GameObject; Unity refuses to destroy a
		/// Transform component, logs an error and leaves the object as it was.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isAsset) DeactivateTree(go);
				Teardown(go);
				go.transform.m_parent?.children.Remove(go.transform);
				EngineLoop.objects.RemoveAll(o => o.destroyed);
				EngineLoop.behaviours.RemoveAll(b => b.destroyed);
			}
			else if (obj is Transform) DestroyNow(((Component)obj).gameObject);
			else if (obj is Component c)
			{
				RemoveComponent(c, true);
				c.gameObject?.components.Remove(c);
				if (c is MonoBehaviour mb) EngineLoop.behaviours.Remove(mb);
			}
			else obj.destroyed = true;
		}

		static void Teardown(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !go.isAsset) { mb.StopAllCoroutines(); Messages.Invoke(mb, "OnDestroy"); }
			foreach (Transform child in go.transform.children.ToArray()) Teardown(child.gameObject);
			foreach (Component c in go.components) RemoveComponent(c, false);
			go.destroyed = true;
		}

		static void RemoveComponent(Component c, bool messages)
		{
			GameObject go = c.gameObject;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				if (messages && mb.enableSent) { mb.enableSent = false; Messages.Invoke(mb, "OnDisable"); }
				if (messages && mb.awoken) Messages.Invoke(mb, "OnDestroy");
			}
			if (Live(go)) c.OnEngineRemoved();
			c.destroyed = true;
		}
	}
}
