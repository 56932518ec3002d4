// Stand-in for the Unity engine (not rebuilt here): JsonUtility on Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Culture = System.Globalization.CultureInfo.InvariantCulture,
		};

		public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);

		// Malformed JSON throws; an empty text gives null.
		public static T FromJson<T>(string json) =>
			string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);

		// Public and [SerializeField] fields only (no properties, dictionaries, DateTime or engine objects);
		// null strings, lists and nested objects are written empty as Unity does; the callback receiver is called.
		class UnityFieldsResolver : DefaultContractResolver
		{
			// Base class fields first, as Unity writes them.
			protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
				Serialization.Fields(objectType, null)
					.Where(f => Serialization.IsSerialized(f) && !IsEngineObject(f.FieldType))
					.GroupBy(f => f.DeclaringType).Reverse().SelectMany(g => g).Cast<MemberInfo>().ToList();

			static bool IsEngineObject(Type t) =>
				typeof(Object).IsAssignableFrom(t) || (t.IsArray && IsEngineObject(t.GetElementType())) ||
				(t.IsGenericType && IsEngineObject(t.GetGenericArguments()[0]));

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new EmptyForNull(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return c;
			}
		}

		class EmptyForNull : IValueProvider
		{
			readonly IValueProvider inner;
			readonly Type type;

			public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

			public void SetValue(object target, object value) => inner.SetValue(target, value);

			public object GetValue(object target)
			{
				object v = inner.GetValue(target);
				if (v != null) return v;
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				return Activator.CreateInstance(type, true);
			}
		}
	}
}
