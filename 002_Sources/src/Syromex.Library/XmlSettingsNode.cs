using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
namespace Syromex.Library
{
	/// <summary>XML-based metainformation container, with XmlSerializer-like API.</summary>
	public class XmlSettingsNode : ISettingsNode, IEnumerable<ISettingsNode>, IDisposable, System.Collections.IEnumerable
	{
		
		public XmlSettingsNode(string name)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			this.element = document.CreateElement(name);
			document.AppendChild(this.element);
		}
		
		public XmlSettingsNode(XmlElement element)
		{
			this.element = element;
		}
		
		public static XmlSettingsNode Load(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(stream);
			return new XmlSettingsNode(document.DocumentElement);
		}
		
		public static XmlSettingsNode Load(string path)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);
			return new XmlSettingsNode(document.DocumentElement);
		}
		
		public void Save(Stream stream)
		{
			this.element.OwnerDocument.Save(stream);
		}
		
		public void Save(string path)
		{
			this.element.OwnerDocument.Save(path);
		}
		
		public void Dispose()
		{
			this.Close();
		}
		
		public object GetValue(string name, object defaultValue)
		{
			object result;
			
			if (!string.IsNullOrEmpty(name))
			{
				result = XmlUtils.GetChildValue(this.element, name, defaultValue);
			}
			else
			{
				result = this.element.InnerText;
			}
			
			return result;
		}
		
		public string GetValue(string name, string defaultValue)
		{
			string result;
			
			if (!string.IsNullOrEmpty(name))
			{
				result = XmlUtils.GetChildText(this.element, name, defaultValue);
			}
			else
			{
				result = this.element.InnerText;
			}
			
			return result;
		}
		
		public int GetValue(string name, int defaultValue)
		{
			int result;
			try
			{
				string text = this.GetValue(name, defaultValue.ToString());
				result = (!string.IsNullOrEmpty(text) ? Convert.ToInt32(text, CultureInfo.InvariantCulture) : defaultValue);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
			{
				result = defaultValue;
			}
			return result;
		}
		
		public void SetValue(string name, object value)
		{
			if (!string.IsNullOrEmpty(name))
			{
				XmlUtils.SetChildValue(this.element, name, value);
			}
			else
			{
				this.element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}
		
		public void SetValue(string name, string value)
		{
			if (!string.IsNullOrEmpty(name))
			{
				XmlUtils.SetChildText(this.element, name, value);
			}
			else
			{
				this.element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}
		
		public void SetValue(string name, int value)
		{
			if (!string.IsNullOrEmpty(name))
			{
				XmlUtils.SetChildValue(this.element, name, value);
			}
			else
			{
				this.element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}
		
		public void RemoveChild(string name)
		{
			XmlUtils.RemoveChild(this.element, name);
		}
		
		public void Remove(string name)
		{
			XmlUtils.RemoveChild(this.element, name);
		}
		
		public bool HasChild(string name)
		{
			return XmlUtils.FindChild(this.element, name) != null;
		}
		
		public bool HasAttribute(string name)
		{
			return this.element.HasAttribute(name);
		}
		
		public string GetAttribute(string name)
		{
			return this.element.GetAttribute(name);
		}
		
		public void SetAttribute(string name, string value)
		{
			this.element.SetAttribute(name, value);
		}
		
		public void RemoveAttribute(string name)
		{
			this.element.RemoveAttribute(name);
		}
		
		public ISettingsNode GetChild(string childName)
		{
			string name = XmlConvert.EncodeName(childName);
			XmlElement xmlElement = XmlUtils.FindChild(this.element, name) as XmlElement;
			return (xmlElement != null) ? new XmlSettingsNode(xmlElement) : null;
		}
		
		public ISettingsNode GetOrCreateChild(string childName)
		{
			string name = XmlConvert.EncodeName(childName);
			XmlElement xmlElement = XmlUtils.GetOrCreateChild(this.element, name);
			return new XmlSettingsNode(xmlElement);
		}
		
		public void Close()
		{
		}
		
		public string Name
		{
			get
			{
				return this.element.Name;
			}
		}
		
		public string Text
		{
			get
			{
				return this.element.InnerText;
			}
		}
		
		public ICollection<string> GetChildNames()
		{
			ICollection<string> result;
			List<string> collection = new List<string>();
			foreach (object obj in this.element.ChildNodes)
			{
				XmlElement xmlElement = obj as XmlElement;
				if (xmlElement != null)
				{
					string text = XmlConvert.DecodeName(xmlElement.Name);
					collection.Add(text);
				}
			}
			result = collection;
			return result;
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new ChildEnumerator(this.element.ChildNodes.GetEnumerator());
		}
		
		public IEnumerator<ISettingsNode> GetEnumerator()
		{
			return new ChildEnumerator(this.element.ChildNodes.GetEnumerator());
		}
		
		public IEnumerable<ISettingsNode> Children
		{
			get
			{
				return this;
			}
		}
		
		private XmlElement element;
		private struct ChildEnumerator : IEnumerator<ISettingsNode>, System.Collections.IEnumerator, IDisposable
		{
			internal ChildEnumerator(IEnumerator nodes)
			{
				this.nodes = nodes;
			}
			
			public void Dispose()
			{
			}
			
			public bool MoveNext()
			{
				while (this.nodes.MoveNext())
				{
					if (this.nodes.Current is XmlElement)
					{
						return true;
					}
				}
				return false;
			}
			
			public ISettingsNode Current
			{
				get
				{
					return new XmlSettingsNode(this.nodes.Current as XmlElement);
				}
			}
			
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}
			
			public void Reset()
			{
				this.nodes.Reset();
			}
			
			private IEnumerator nodes;
		}
	}
}
