// Stand-in for the runtime library's data types and collections (GeneXus.Utils), written from the module's callers.
// A data type's members are its public properties named gxTpr_<Name>; JSON and XML name them <Name>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;
using GeneXus.Application;

namespace GeneXus.Utils
{
	interface IGxJsonCollection
	{
		JsonArray ToJsonArray();
		void FromJsonArray(JsonArray array);
	}

	public class GxUserType : ICloneable
	{
		protected IGxContext context;

		public GxUserType()
		{
		}

		public GxUserType(IGxContext context)
		{
			this.context = context;
		}

		IEnumerable<PropertyInfo> Members()
		{
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name.StartsWith("gxTpr_") && p.CanRead && p.GetIndexParameters().Length == 0);
		}

		static string JsonName(PropertyInfo p)
		{
			return p.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name ?? p.Name.Substring(6);
		}

		internal JsonObject ToJsonObject()
		{
			JsonObject json = new JsonObject();
			foreach (PropertyInfo p in Members())
				json[JsonName(p)] = ToNode(p.GetValue(this));
			return json;
		}

		static JsonNode ToNode(object value)
		{
			switch (value)
			{
				case null: return null;
				case GxUserType u: return u.ToJsonObject();
				case IGxJsonCollection c: return c.ToJsonArray();
				case DateTime d: return JsonValue.Create(d == DateTime.MinValue ? "" : d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
				default: return JsonValue.Create(value);
			}
		}

		internal void FromJsonObject(JsonObject json)
		{
			foreach (PropertyInfo p in Members())
			{
				if (!json.TryGetPropertyValue(JsonName(p), out JsonNode node) && !json.TryGetPropertyValue(p.Name.Substring(6), out node))
					continue;
				object current = p.GetValue(this);
				if (current is GxUserType u)
				{
					if (node is JsonObject o)
						u.FromJsonObject(o);
				}
				else if (current is IGxJsonCollection c)
				{
					if (node is JsonArray a)
						c.FromJsonArray(a);
				}
				else if (p.CanWrite)
					p.SetValue(this, FromNode(node, p.PropertyType));
			}
		}

		internal static object FromNode(JsonNode node, Type type)
		{
			if (type == typeof(string))
				return node == null ? "" : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
			if (node == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(DateTime))
			{
				string s = node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : "";
				return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.MinValue;
			}
			if (type == typeof(bool))
				return node.GetValueKind() == JsonValueKind.True || node.GetValueKind() == JsonValueKind.String && node.GetValue<string>() == "true";
			JsonValueKind kind = node.GetValueKind();
			string text = kind == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
			return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal n) ? Convert.ChangeType(n, type, CultureInfo.InvariantCulture) : Activator.CreateInstance(type);
		}

		/// <summary>
		/// The stub ignores both arguments and always writes every gxTpr_ member, while the runtime
		/// uses includeState and includeNonInitialized to decide which fields to write.
		/// </summary>
		public string ToJSonString(bool includeState = false, bool includeNonInitialized = true)
		{
			return ToJsonObject().ToJsonString();
		}

		public bool FromJSonString(string json, object messages = null)
		{
			try
			{
				if (JsonNode.Parse(json ?? "") is JsonObject o)
				{
					FromJsonObject(o);
					return true;
				}
			}
			catch (JsonException)
			{
			}
			return false;
		}

		public object Clone()
		{
			GxUserType copy = (GxUserType)Activator.CreateInstance(GetType(), context);
			copy.FromJSonString(ToJSonString());
			return copy;
		}

		/// <summary>
		/// The stub ignores includeState and nameSpace, so the root element gets no namespace,
		/// unlike the runtime, which places it in the given namespace.
		/// </summary>
		public string ToXml(bool includeHeader, bool includeState, string name, string nameSpace)
		{
			XElement root = ToXElement(string.IsNullOrEmpty(name) ? GetType().GetCustomAttribute<XmlRootAttribute>()?.ElementName ?? GetType().Name.Replace("Sdt", "") : name);
			return (includeHeader ? "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" : "") + root.ToString(SaveOptions.DisableFormatting);
		}

		XElement ToXElement(string name)
		{
			XElement element = new XElement(name);
			foreach (PropertyInfo p in Members())
			{
				string member = p.GetCustomAttribute<XmlElementAttribute>()?.ElementName ?? p.Name.Substring(6);
				object value = p.GetValue(this);
				// A collection member becomes one element holding the collection's JSON array
				// text, whereas the runtime writes each item as a nested XML element.
				if (value is GxUserType u)
					element.Add(u.ToXElement(member));
				else if (value is IGxJsonCollection c)
					element.Add(new XElement(member, c.ToJsonArray().ToJsonString()));
				else
					element.Add(new XElement(member, value is string text ? text : ToNode(value)?.ToJsonString().Trim('"') ?? ""));
			}
			return element;
		}
	}

	/// <summary>A list read 1-based, written to and read from JSON as an array.</summary>
	public abstract class GxCollection<T> : IEnumerable<T>, IGxJsonCollection
	{
		protected readonly List<T> items = new List<T>();

		public int Count => items.Count;

		public T Item(int i) { return items[i - 1]; }

		/// <summary>Adds an item at a 1-based position; 0 appends.</summary>
		public void Add(T item, int index)
		{
			if (index <= 0 || index > items.Count)
				items.Add(item);
			else
				items.Insert(index - 1, item);
		}

		public void Clear() { items.Clear(); }

		protected abstract JsonNode ToNode(T item);

		protected abstract T FromNode(JsonNode node);

		public JsonArray ToJsonArray()
		{
			return new JsonArray(items.Select(ToNode).ToArray());
		}

		public void FromJsonArray(JsonArray array)
		{
			items.Clear();
			foreach (JsonNode node in array)
				items.Add(FromNode(node));
		}

		public string ToJSonString(bool includeState = false)
		{
			return ToJsonArray().ToJsonString();
		}

		public bool FromJSonString(string json, object messages = null)
		{
			try
			{
				if (JsonNode.Parse(json ?? "") is JsonArray a)
				{
					FromJsonArray(a);
					return true;
				}
			}
			catch (JsonException)
			{
			}
			return false;
		}

		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>A list of data-type items.</summary>
	public class GXBaseCollection<T> : GxCollection<T> where T : GxUserType
	{
		readonly IGxContext context;

		/// <summary>
		/// typeName and nameSpace are ignored in this stub; the runtime uses them to name the
		/// collection's items when it is written as XML.
		/// </summary>
		public GXBaseCollection(IGxContext context, string typeName, string nameSpace)
		{
			this.context = context;
		}

		protected override JsonNode ToNode(T item)
		{
			return item.ToJsonObject();
		}

		protected override T FromNode(JsonNode node)
		{
			T item = (T)Activator.CreateInstance(typeof(T), context);
			if (node is JsonObject o)
				item.FromJsonObject(o);
			return item;
		}
	}

	/// <summary>A list of simple values.</summary>
	public class GxSimpleCollection<T> : GxCollection<T>
	{
		public string GetString(int i) { return Convert.ToString(items[i - 1], CultureInfo.InvariantCulture) ?? ""; }

		protected override JsonNode ToNode(T item)
		{
			return JsonValue.Create(item);
		}

		protected override T FromNode(JsonNode node)
		{
			return (T)GxUserType.FromNode(node, typeof(T));
		}
	}
}
