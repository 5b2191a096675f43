using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Syromex.Library
{
	public class PropertyListArray : ArrayList
	{
		public PropertyListArray() : base() { }
		public PropertyListArray(int capacity) : base(capacity) { }
		public PropertyListArray(ICollection items) : base(items) { }
		public PropertyListArray(params object[] items) : base(items) { }
		public PropertyListArray(XmlDocument document)
		{
			XmlElement root = document.DocumentElement;
			if (root != default(XmlElement) && UVK.I(root.Name, StringTable.Get(14762)))
			{
				foreach (XmlNode child in root.ChildNodes)
				{
					XmlNode node = DCL.I(child);
					XmlElement element = CBL.I(node);
					if (element != default(XmlElement) && UVK.I(element.Name, StringTable.Get(14773)))
					{
						this.ReadElement(element);
						break;
					}
					throw new InvalidDataException(node.Name);
				}
			}
		}
		public PropertyListArray(XmlElement element)
		{
			this.ReadElement(element);
		}
		private void ReadElement(XmlElement element)
		{
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlNode node = DCL.I(child);
				XmlElement item = CBL.I(node);
				if (item != default(XmlElement))
				{
					Add(PropertyListValue.ParseElement(item));
				}
			}
		}
		public void WriteTo(XmlElement parent)
		{
			foreach (object item in this)
			{
				PropertyListValue.AppendValue(parent, item);
			}
		}
		public override string ToString()
		{
			return new PropertyListValue(this).ToString();
		}
		public XmlDocument ToXmlDocument()
		{
			return new PropertyListValue(this).ToXmlDocument();
		}
		public byte[] ToBytes(XQK format)
		{
			return new PropertyListValue(this).ToBytes(format);
		}
	}
	public class PropertyListDictionary : Dictionary<string, object>
	{
		public PropertyListDictionary() : base() { }
		public PropertyListDictionary(int capacity) : base(capacity) { }
		public PropertyListDictionary(PropertyListDictionary source) : base(source) { }
		public PropertyListDictionary(XmlDocument document)
		{
			XmlElement root = document.DocumentElement;
			if (root != default(XmlElement) && UVK.I(root.Name, StringTable.Get(14762)))
			{
				foreach (XmlNode child in root.ChildNodes)
				{
					XmlNode node = DCL.I(child);
					XmlElement element = CBL.I(node);
					if (element != default(XmlElement) && UVK.I(element.Name, StringTable.Get(14936)))
					{
						this.ReadElement(element);
						break;
					}
					throw new InvalidDataException(node.Name);
				}
			}
		}
		public PropertyListDictionary(XmlElement element)
		{
			this.ReadElement(element);
		}
		public override string ToString()
		{
			return new PropertyListValue(this).ToString();
		}
		public static PropertyListDictionary Load(string path)
		{
			return KBL.I(PropertyListValue.Load(path).Value);
		}
		public static PropertyListDictionary Load(Stream stream)
		{
			return KBL.I(PropertyListValue.Load(stream).Value);
		}
		public static PropertyListDictionary Load(string path, XQK format)
		{
			return KBL.I(PropertyListValue.Load(path, format).Value);
		}
		public static PropertyListDictionary Load(Stream stream, XQK format)
		{
			return KBL.I(PropertyListValue.Load(stream, format).Value);
		}
		public static PropertyListDictionary Load(byte[] data, int offset, int count, XQK format)
		{
			return KBL.I(PropertyListValue.Load(data, offset, count, format).Value);
		}
		public static PropertyListDictionary Load(byte[] data, XQK format)
		{
			return KBL.I(PropertyListValue.Load(data, format).Value);
		}
		public static PropertyListDictionary Parse(string text)
		{
			return KBL.I(PropertyListValue.Parse(text).Value);
		}
		public void Save(string path, XQK format)
		{
			new PropertyListValue(this).Save(path, format);
		}
		public void Save(Stream stream, XQK format)
		{
			new PropertyListValue(this).Save(stream, format);
		}
		public byte[] ToBytes(XQK format)
		{
			return new PropertyListValue(this).ToBytes(format);
		}
		private void ReadElement(XmlElement element)
		{
			int index = 0;
			string key = string.Empty;
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlNode node = DCL.I(child);
				XmlElement item = CBL.I(node);
				if (item != default(XmlElement))
				{
					if (index % 2 == 0)
					{
						if (UVK.I(item.Name, StringTable.Get(14784)))
						{
							key = item.InnerText;
						}
						else
						{
							key = string.Empty;
						}
					}
					else if (!string.IsNullOrEmpty(key))
					{
						object value = PropertyListValue.ParseElement(item);
						Add(key, value);
					}
					else
					{
						throw new ArgumentNullException(StringTable.Get(14791));
					}
					index++;
				}
			}
		}
		public void WriteTo(XmlElement parent)
		{
			KeyValuePair<string, object>[] entries = new List<KeyValuePair<string, object>>(this).ToArray();
			Array.Sort<KeyValuePair<string, object>>(entries, new KeyComparer());
			foreach (KeyValuePair<string, object> entry in entries)
			{
				XmlElement keyElement = parent.OwnerDocument.CreateElement(StringTable.Get(14784));
				keyElement.InnerText = entry.Key.ToString();
				parent.AppendChild(keyElement);
				PropertyListValue.AppendValue(parent, entry.Value);
			}
		}
		public void WriteTo(XmlDocument document)
		{
			new PropertyListValue(this).WriteTo(document);
		}
		public string ToXmlString(bool indent)
		{
			return new PropertyListValue(this).ToXmlString(indent);
		}
		public string ToXmlString()
		{
			return new PropertyListValue(this).ToXmlString();
		}
		public XmlDocument ToXmlDocument()
		{
			return new PropertyListValue(this).ToXmlDocument();
		}
		public void AddString(string key, string value)
		{
			Add(key, value != null ? value : string.Empty);
		}
		public string GetString(string key)
		{
			object value;
			if (TryGetValue(key, out value))
			{
				return BXK.I(value);
			}
			return null;
		}
		public string GetString(string key, string defaultValue)
		{
			object value;
			if (TryGetValue(key, out value))
			{
				return BXK.I(value);
			}
			return defaultValue;
		}
		public bool TryGetPath(string path, out object value)
		{
			if (path == null)
			{
				throw new ArgumentNullException(StringTable.Get(14929));
			}
			string[] keys = path.Split(new char[] { '/' });
			if (IWK.I(keys) > 1)
			{
				return this.TryGetPath(out value, keys);
			}
			return TryGetValue(path, out value);
		}
		public bool TryGetPath(out object value, params string[] keys)
		{
			value = null;
			bool found = false;
			PropertyListDictionary current = this;
			for (int index = 0; index < IWK.I(keys); index++)
			{
				string key = keys[index];
				found = current.TryGetValue(key, out value);
				if (found)
				{
					current = ECL.I(value);
					if (current == null)
					{
						found = index >= IWK.I(keys) - 1;
						break;
					}
				}
				else
				{
					return false;
				}
			}
			return found;
		}
		public object GetValue(string path, object defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return value;
			}
			return defaultValue;
		}
		public PropertyListDictionary GetDictionary(string path, PropertyListDictionary defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return KBL.I(value);
			}
			return defaultValue;
		}
		public PropertyListArray GetArray(string path, PropertyListArray defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return MBL.I(value);
			}
			return defaultValue;
		}
		public bool GetBoolean(string path, bool defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return Convert.ToBoolean(value);
			}
			return defaultValue;
		}
		public int GetInt32(string path, int defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return PropertyListValue.ToInt32(value);
			}
			return defaultValue;
		}
		public uint GetUInt32(string path, uint defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return (uint) PropertyListValue.ToInt32(value);
			}
			return defaultValue;
		}
		public string GetStringValue(string path, string defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return Convert.ToString(value);
			}
			return defaultValue;
		}
		public long GetInt64(string path, long defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return PropertyListValue.ToInt64(value);
			}
			return defaultValue;
		}
		public double GetDouble(string path, double defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return Convert.ToDouble(value);
			}
			return defaultValue;
		}
		public DateTime GetDateTime(string path, DateTime defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return Convert.ToDateTime(value);
			}
			return defaultValue;
		}
		public byte[] GetBytes(string path, byte[] defaultValue)
		{
			object value;
			if (this.TryGetPath(path, out value))
			{
				return RWK.I(value);
			}
			return defaultValue;
		}
		public static void Set(PropertyListDictionary dictionary, string key, object value)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary[key] = value;
			}
			else
			{
				dictionary.Add(key, value);
			}
		}
		public static void SetIfNotEmpty(PropertyListDictionary dictionary, string key, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				PropertyListDictionary.Set(dictionary, key, value);
			}
		}
		public static void SetOrEmpty(PropertyListDictionary dictionary, string key, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				PropertyListDictionary.Set(dictionary, key, value);
			}
			else
			{
				PropertyListDictionary.Set(dictionary, key, string.Empty);
			}
		}
		public static string GetStringOrEmpty(PropertyListDictionary dictionary, string key)
		{
			if (dictionary != default(PropertyListDictionary))
			{
				object value;
				if (dictionary.TryGetValue(key, out value))
				{
					return BXK.I(value);
				}
			}
			return string.Empty;
		}
		public static long ReadInt64(PropertyListDictionary dictionary, string key)
		{
			if (dictionary != default(PropertyListDictionary))
			{
				object value;
				if (dictionary.TryGetValue(key, out value))
				{
					return PropertyListValue.ToInt64(value);
				}
			}
			return -1L;
		}
		internal class KeyComparer : Comparer<KeyValuePair<string, object>>
		{
			public KeyComparer()
			{
			}
			public override int Compare(KeyValuePair<string, object> x, KeyValuePair<string, object> y)
			{
				return string.Compare(x.Key, y.Key);
			}
		}
	}
}
