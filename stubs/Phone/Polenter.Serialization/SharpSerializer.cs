// Stand-in for Polenter.Serialization.SharpSerializer: writes an object graph (public read/write properties, list and dictionary
// items, arrays, shared references) as XML, binary XML when asked, and reads it back. Simple values go through .NET's converters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Polenter.Serialization
{
	public sealed class SharpSerializer
	{
		const string Item = "i.", Key = "k.", Value = "v.";
		readonly bool binary;

		public SharpSerializer(bool binarySerialization)
		{
			binary = binarySerialization;
		}

		/// <summary>
		/// Both forms use this stub's own element layout, not SharpSerializer's, and the binary
		/// form is .NET binary XML rather than SharpSerializer's own binary format. Data written by
		/// one of them can't be read by the other.
		/// </summary>
		public void Serialize(object data, Stream stream)
		{
			var root = Write("root", data, typeof(object), new Dictionary<object, int>(ReferenceEqualityComparer.Instance));
			using (var writer = binary ? XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false) : XmlWriter.Create(stream))
				root.WriteTo(writer);
		}

		public object Deserialize(Stream stream)
		{
			var reader = binary ? XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max) : XmlReader.Create(stream);
			return Read(XElement.Load(reader), typeof(object), new Dictionary<string, object>());
		}

		static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
			|| t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);

		// Public instance properties with a public getter and setter, the most derived one of each name.
		static IEnumerable<PropertyInfo> Properties(Type t)
		{
			var seen = new HashSet<string>();
			for (; t != null; t = t.BaseType)
				foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null && seen.Add(p.Name))
						yield return p;
		}

		static Type ItemType(Type t, Type generic, int index)
		{
			var match = t.GetInterfaces().Append(t).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == generic);
			return match?.GetGenericArguments()[index] ?? typeof(object);
		}

		static XElement Write(string name, object value, Type declared, Dictionary<object, int> ids)
		{
			var element = new XElement(name);
			if (value == null)
			{
				element.Add(new XAttribute("null", true));
				return element;
			}
			Type type = value.GetType();
			if (!type.IsValueType && ids.TryGetValue(value, out int id))
			{
				element.Add(new XAttribute("ref", id));
				return element;
			}
			if (type != (Nullable.GetUnderlyingType(declared) ?? declared))
				element.Add(new XAttribute("type", type.FullName + ", " + type.Assembly.GetName().Name));
			if (type == typeof(byte[]))
				element.Value = Convert.ToBase64String((byte[])value);
			else if (type == typeof(DateTime))
				element.Value = XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			else if (IsSimple(type))
				element.Value = TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
			else
			{
				if (!type.IsValueType)
				{
					ids[value] = ids.Count;
					element.Add(new XAttribute("id", ids.Count - 1));
				}
				if (value is Array array)
				{
					foreach (object item in array) element.Add(Write(Item, item, type.GetElementType(), ids));
					return element;
				}
				foreach (var p in Properties(type)) element.Add(Write(p.Name, p.GetValue(value), p.PropertyType, ids));
				if (value is IDictionary dictionary)
					foreach (DictionaryEntry entry in dictionary)
					{
						element.Add(Write(Key, entry.Key, ItemType(type, typeof(IDictionary<,>), 0), ids));
						element.Add(Write(Value, entry.Value, ItemType(type, typeof(IDictionary<,>), 1), ids));
					}
				else if (value is IList list)
					foreach (object item in list) element.Add(Write(Item, item, ItemType(type, typeof(IList<>), 0), ids));
			}
			return element;
		}

		static object Read(XElement element, Type declared, Dictionary<string, object> ids)
		{
			if (element.Attribute("null") != null) return null;
			if (element.Attribute("ref") is XAttribute reference) return ids[reference.Value];
			Type type = element.Attribute("type") is XAttribute name ? Type.GetType(name.Value, true) : Nullable.GetUnderlyingType(declared) ?? declared;
			if (type == typeof(byte[])) return Convert.FromBase64String(element.Value);
			if (type == typeof(DateTime)) return XmlConvert.ToDateTime(element.Value, XmlDateTimeSerializationMode.RoundtripKind);
			if (IsSimple(type)) return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(element.Value);
			if (type.IsArray)
			{
				var items = element.Elements().ToList();
				var array = Array.CreateInstance(type.GetElementType(), items.Count);
				ids[element.Attribute("id").Value] = array;
				for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i], type.GetElementType(), ids), i);
				return array;
			}
			object value = Activator.CreateInstance(type, true);
			if (element.Attribute("id") is XAttribute id) ids[id.Value] = value;
			var properties = Properties(type).ToDictionary(p => p.Name);
			object key = null;
			foreach (var child in element.Elements())
			{
				string tag = child.Name.LocalName;
				if (tag == Item)
					((IList)value).Add(Read(child, ItemType(type, typeof(IList<>), 0), ids));
				else if (tag == Key)
					key = Read(child, ItemType(type, typeof(IDictionary<,>), 0), ids);
				else if (tag == Value)
					((IDictionary)value)[key] = Read(child, ItemType(type, typeof(IDictionary<,>), 1), ids);
				else if (properties.TryGetValue(tag, out var p))
					p.SetValue(value, Read(child, p.PropertyType, ids));
			}
			return value;
		}
	}
}
