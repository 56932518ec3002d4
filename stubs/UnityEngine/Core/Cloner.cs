// Stand-in for the Unity engine (not rebuilt here): Instantiate's deep clone, Unity's serialized-field rules and blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Instance fields of t and its bases, down to (not including) stop.
		internal static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
		}

		// Unity serializes public or [SerializeField] fields that are not static, readonly or [NonSerialized].
		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
			(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsElement(Type e) =>
			!e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// A non-GameObject original gets a shallow member copy here, so its lists and
				// nested objects stay shared with the original; Unity copies serialized data
				// through its serializer.
				Object copy = original.ShallowCopy();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root;
			EngineLoop.suspend++;
			try
			{
				root = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c)
					{
						CopyFields(c, (Component)pair.Value, map);
						Placeholders.CarryEmpty(c, pair.Value);
					}
				root.m_name = source.m_name + "(Clone)";
				Transform t = root.transform;
				if (parent == null || worldSpace)
				{
					t.localPosition = source.transform.position;
					t.localRotation = source.transform.rotation;
				}
				if (parent != null)
				{
					if (worldSpace) t.SetParent(parent, true);
					else { t.m_parent = parent; parent.children.Add(t); }
				}
			}
			finally { EngineLoop.suspend--; }
			if (!root.isAsset)
			{
				foreach (Object o in map.Values)
					if (o is Component c) c.OnEngineAdded();
				Placeholders.Fill(new List<GameObject>(Array.ConvertAll(root.GetComponentsInChildren<Transform>(true), x => x.gameObject)));
				Lifecycle.ActivateTree(root);
			}
			return original is Component oc ? map[oc] : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_name) { layer = src.layer, tag = src.tag };
			go.m_activeSelf = src.m_activeSelf;
			if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			map[src] = go;
			map[src.transform] = go.transform;
			for (int i = 1; i < src.components.Count; i++)
			{
				Component c = src.components[i];
				if (!c.destroyed) map[c] = go.AddComponent(c.GetType(), false);
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.m_parent = go.transform;
				go.transform.children.Add(cg.transform);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform st)
			{
				dst.transform.CopyLocal(st);
				if (st is RectTransform sr && dst is RectTransform dr)
				{
					dr.anchorMin = sr.anchorMin;
					dr.anchorMax = sr.anchorMax;
					dr.pivot = sr.pivot;
					dr.sizeDelta = sr.sizeDelta;
				}
				return;
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
			foreach (FieldInfo f in Serialization.Fields(src.GetType(), typeof(MonoBehaviour)))
			{
				if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Object)) continue;
				// Engine stand-in components keep their state in private fields: copy plain values and references.
				bool copy = f.DeclaringType.Assembly == typeof(Object).Assembly
					? !f.IsStatic && !f.IsInitOnly && IsPlain(f.FieldType)
					: Serialization.IsSerialized(f);
				if (copy) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
			}
		}

		static bool IsPlain(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && IsPlain(t.GetElementType()));

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				// A null plain-class field stays null in the clone; Unity's serializer gives such
				// a field a new default instance.
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return v;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var newList = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list) newList.Add(CloneValue(item, map, depth));
					return newList;
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			// Plain objects nested more than seven levels below the component come back null here;
			// Unity's serializer limit is ten levels.
			if (depth >= 7) return null;
			object copy = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in Serialization.Fields(t, null))
				if (Serialization.IsSerialized(f)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}

	// After a scene is built or a prefab instantiated, before Awake: serialized reference fields still null get
	// the object of that type already in the scene, else a new child carrying it, or a blank asset.
	internal static class Placeholders
	{
		const int MaxDepth = 3;

		// Fields a scene leaves empty on purpose (None in the inspector): EngineLoop.LeaveEmpty.
		internal static readonly HashSet<(Object, string)> empty = new HashSet<(Object, string)>();

		// A prefab's field left empty stays empty in its instances.
		internal static void CarryEmpty(Object source, Object copy)
		{
			foreach ((Object owner, string field) in new List<(Object, string)>(empty))
				if (ReferenceEquals(owner, source)) empty.Add((copy, field));
		}

		/// <summary>
		/// Unity leaves an unassigned reference field null; this fill is what makes such fields
		/// non-null in the stub.
		/// </summary>
		internal static void Fill(List<GameObject> scope)
		{
			var queue = new Queue<(MonoBehaviour, int)>();
			foreach (GameObject go in scope)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) queue.Enqueue((mb, 0));
			EngineLoop.suspend++;
			try
			{
				while (queue.Count > 0)
				{
					(MonoBehaviour mb, int depth) = queue.Dequeue();
					foreach (FieldInfo f in Serialization.Fields(mb.GetType(), typeof(MonoBehaviour)))
					{
						if (!typeof(Object).IsAssignableFrom(f.FieldType) || !Serialization.IsSerialized(f) || f.GetValue(mb) != null) continue;
						if (empty.Contains((mb, f.Name))) continue;
						object value = Resolve(f, mb.gameObject, scope, depth, queue);
						if (value != null) f.SetValue(mb, value);
					}
				}
			}
			finally { EngineLoop.suspend--; }
		}

		static object Resolve(FieldInfo f, GameObject owner, List<GameObject> scope, int depth, Queue<(MonoBehaviour, int)> queue)
		{
			Type t = f.FieldType;
			if (t == typeof(GameObject)) return NewChild(owner, f.Name, false);
			if (t == typeof(Transform) || t == typeof(RectTransform)) return NewChild(owner, f.Name, t == typeof(RectTransform)).transform;
			if (typeof(Component).IsAssignableFrom(t))
			{
				Component found = FindIn(scope, t) ?? FindIn(EngineLoop.objects, t);
				if (found != null || t.IsAbstract || depth >= MaxDepth) return found;
				Component c = NewChild(owner, f.Name, false).AddComponent(t, true);
				if (c is MonoBehaviour mb) queue.Enqueue((mb, depth + 1));
				return c;
			}
			if (t.IsAbstract) return null;
			try
			{
				var asset = (Object)Activator.CreateInstance(t, true);
				asset.m_name = asset.m_name ?? f.Name;
				return asset;
			}
			catch (Exception) { return null; }
		}

		static GameObject NewChild(GameObject owner, string name, bool rect)
		{
			var go = new GameObject(name);
			if (rect || owner.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			go.transform.m_parent = owner.transform;
			owner.transform.children.Add(go.transform);
			return go;
		}

		static Component FindIn(List<GameObject> objects, Type t)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && !go.isAsset)
				{
					Component c = go.GetComponent(t);
					if (c != null) return c;
				}
			return null;
		}
	}
}
