// Stand-in for the SimpleJSON library (not to be had here): JSON nodes over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	/// <summary>
	/// Parses text with Newtonsoft.Json into JSONClass, JSONArray and JSONData nodes, and ToString
	/// writes them back through a Newtonsoft writer. Reading a missing key gives a JSONLazyCreator,
	/// which compares equal to null and reads as "", 0 or false. Assigning a value through that
	/// node adds the key to its parent object.
	/// </summary>
	public static class JSON
	{
		/// <summary>Blank text gives null; other malformed text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			using (var reader = new JsonTextReader(new StringReader(aJSON)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				return JSONNode.FromToken(JToken.ReadFrom(reader));
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { }
		}

		public virtual IEnumerable<string> Keys
		{
			get { return new string[0]; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual int AsInt
		{
			get
			{
				int v;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					return v;
				return (int)AsFloat;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual float AsFloat
		{
			get
			{
				float v;
				if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					return v;
				return 0f;
			}
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public virtual bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
					return v;
				return AsFloat != 0f;
			}
			set { Value = value ? "true" : "false"; }
		}

		/// <summary>Null-like: a missing key or a JSON null.</summary>
		internal virtual bool IsNull
		{
			get { return false; }
		}

		internal abstract void WriteTo(JsonWriter writer);

		/// <summary>Compact JSON: numbers and bools unquoted.</summary>
		public override string ToString()
		{
			var text = new StringWriter(CultureInfo.InvariantCulture);
			using (var writer = new JsonTextWriter(text) { Formatting = Formatting.None })
			{
				WriteTo(writer);
			}
			return text.ToString();
		}

		internal static JSONNode FromToken(JToken token)
		{
			if (token is JObject obj)
			{
				var node = new JSONClass();
				foreach (JProperty p in obj.Properties())
					node[p.Name] = FromToken(p.Value);
				return node;
			}
			if (token is JArray arr)
			{
				var node = new JSONArray();
				foreach (JToken item in arr)
					node.Add(FromToken(item));
				return node;
			}
			return new JSONData((JValue)token);
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(new JValue(s));
		}

		public static implicit operator string(JSONNode d)
		{
			if (ReferenceEquals(d, null) || d.IsNull)
				return null;
			return d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(b, null))
				return ReferenceEquals(a, null) || a.IsNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>An object node; keys keep their insertion order.</summary>
	public class JSONClass : JSONNode
	{
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (values.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (!values.ContainsKey(aKey))
					keys.Add(aKey);
				values[aKey] = value;
			}
		}

		public override IEnumerable<string> Keys
		{
			get { return keys; }
		}

		public override int Count
		{
			get { return keys.Count; }
		}

		internal override void WriteTo(JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (string key in keys)
			{
				writer.WritePropertyName(key);
				JSONNode node = values[key];
				if (ReferenceEquals(node, null))
					writer.WriteNull();
				else
					node.WriteTo(writer);
			}
			writer.WriteEndObject();
		}
	}

	/// <summary>An array node, so that any JSON text parses.</summary>
	public class JSONArray : JSONNode
	{
		/// <summary>
		/// Count and Keys are left at the base's 0 and empty list here, unlike SimpleJSON, where an
		/// array's Count is its number of elements.
		/// </summary>
		readonly List<JSONNode> items = new List<JSONNode>();

		public void Add(JSONNode item)
		{
			items.Add(item);
		}

		internal override void WriteTo(JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JSONNode item in items)
				item.WriteTo(writer);
			writer.WriteEndArray();
		}
	}

	/// <summary>A string, number, bool or null value.</summary>
	public class JSONData : JSONNode
	{
		JValue data;

		internal JSONData(JValue data)
		{
			this.data = data;
		}

		public override string Value
		{
			get
			{
				object v = data.Value;
				if (v == null)
					return null;
				if (v is bool)
					return (bool)v ? "true" : "false";
				if (v is float)
					return ((float)v).ToString("R", CultureInfo.InvariantCulture);
				if (v is double)
					return ((double)v).ToString("R", CultureInfo.InvariantCulture);
				return Convert.ToString(v, CultureInfo.InvariantCulture);
			}
			set { data = new JValue(value); }
		}

		public override int AsInt
		{
			set { data = new JValue(value); }
		}

		public override float AsFloat
		{
			set { data = new JValue(value); }
		}

		public override bool AsBool
		{
			set { data = new JValue(value); }
		}

		internal override bool IsNull
		{
			get { return data.Value == null; }
		}

		internal override void WriteTo(JsonWriter writer)
		{
			data.WriteTo(writer);
		}
	}

	/// <summary>
	/// What a missing key gives: equal to null, and setting a value on it adds the key to its object.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		JSONData Create(JValue value)
		{
			var node = new JSONData(value);
			parent[key] = node;
			return node;
		}

		public override JSONNode this[string aKey]
		{
			set
			{
				var node = new JSONClass();
				node[aKey] = value;
				parent[key] = node;
			}
		}

		public override string Value
		{
			get { return ""; }
			set { Create(new JValue(value)); }
		}

		public override int AsInt
		{
			get { return 0; }
			set { Create(new JValue(value)); }
		}

		public override float AsFloat
		{
			get { return 0f; }
			set { Create(new JValue(value)); }
		}

		public override bool AsBool
		{
			get { return false; }
			set { Create(new JValue(value)); }
		}

		internal override bool IsNull
		{
			get { return true; }
		}

		internal override void WriteTo(JsonWriter writer)
		{
			writer.WriteNull();
		}
	}
}
