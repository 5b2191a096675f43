using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
namespace A
{
	/// <summary>XML-based metainformation container, with XmlSerializer-like API.</summary>
	public class LQK : VJL, IEnumerable<VJL>, IDisposable, System.Collections.IEnumerable
	{
		
		public LQK(string I)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			this.element = document.CreateElement(I);
			document.AppendChild(this.element);
		}
		
		public LQK(XmlElement I)
		{
			this.element = I;
		}
		
		public static LQK PB(Stream I)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(I);
			return new LQK(document.DocumentElement);
		}
		
		public static LQK PB(string I)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(I);
			return new LQK(document.DocumentElement);
		}
		
		public void zq(Stream I)
		{
			this.element.OwnerDocument.Save(I);
		}
		
		public void zr(string I)
		{
			this.element.OwnerDocument.Save(I);
		}
		
		public void Dispose()
		{
			this.JB();
		}
		
		public object I(string I, object Z)
		{
			object result;
			
			if (!string.IsNullOrEmpty(I))
			{
				result = A.XmlUtils.GetChildValue(this.element, I, Z);
			}
			else
			{
				result = this.element.InnerText;
			}
			
			return result;
		}
		
		public string I(string I, string Z)
		{
			string result;
			
			if (!string.IsNullOrEmpty(I))
			{
				result = A.XmlUtils.GetChildText(this.element, I, Z);
			}
			else
			{
				result = this.element.InnerText;
			}
			
			return result;
		}
		
		public int I(string I, int Z)
		{
			int result;
			try
			{
				string text = this.I(I, Z.ToString());
				result = (!string.IsNullOrEmpty(text) ? Convert.ToInt32(text, CultureInfo.InvariantCulture) : Z);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
			{
				result = Z;
			}
			return result;
		}
		
		public void Z(string I, object Z)
		{
			if (!string.IsNullOrEmpty(I))
			{
				A.XmlUtils.SetChildValue(this.element, I, Z);
			}
			else
			{
				this.element.InnerText = Convert.ToString(Z, CultureInfo.InvariantCulture);
			}
		}
		
		public void Z(string I, string Z)
		{
			if (!string.IsNullOrEmpty(I))
			{
				A.XmlUtils.SetChildText(this.element, I, Z);
			}
			else
			{
				this.element.InnerText = Convert.ToString(Z, CultureInfo.InvariantCulture);
			}
		}
		
		public void Z(string I, int Z)
		{
			if (!string.IsNullOrEmpty(I))
			{
				A.XmlUtils.SetChildValue(this.element, I, Z);
			}
			else
			{
				this.element.InnerText = Convert.ToString(Z, CultureInfo.InvariantCulture);
			}
		}
		
		public void AB(string I)
		{
			A.XmlUtils.RemoveChild(this.element, I);
		}
		
		public void BB(string I)
		{
			A.XmlUtils.RemoveChild(this.element, I);
		}
		
		public bool CB(string I)
		{
			return (object)A.XmlUtils.FindChild(this.element, I) != null;
		}
		
		public bool DB(string I)
		{
			return this.element.HasAttribute(I);
		}
		
		public string EB(string I)
		{
			return this.element.GetAttribute(I);
		}
		
		public void FB(string I, string Z)
		{
			this.element.SetAttribute(I, Z);
		}
		
		public void GB(string I)
		{
			this.element.RemoveAttribute(I);
		}
		
		public VJL HB(string I)
		{
			string name = XmlConvert.EncodeName(I);
			XmlElement xmlElement = A.XmlUtils.FindChild(this.element, name) as XmlElement;
			return (xmlElement != null) ? new LQK(xmlElement) : null;
		}
		
		public VJL IB(string I)
		{
			string name = XmlConvert.EncodeName(I);
			XmlElement xmlElement = A.XmlUtils.GetOrCreateChild(this.element, name);
			return new LQK(xmlElement);
		}
		
		public void JB()
		{
		}
		
		public string KB
		{
			get
			{
				return this.element.Name;
			}
		}
		
		public string LB
		{
			get
			{
				return this.element.InnerText;
			}
		}
		
		public ICollection<string> MB()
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
		
		public IEnumerator<VJL> GetEnumerator()
		{
			return new ChildEnumerator(this.element.ChildNodes.GetEnumerator());
		}
		
		public IEnumerable<VJL> OB
		{
			get
			{
				return this;
			}
		}
		
		private XmlElement element;
		private struct ChildEnumerator : IEnumerator<VJL>, System.Collections.IEnumerator, IDisposable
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
			
			public VJL Current
			{
				get
				{
					return new LQK(this.nodes.Current as XmlElement);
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
