using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ZALRELIN.Common;

namespace Syromex.Library
{
	public class PropertyListValue
	{
		private object content;
		private static Dictionary<string, int> realSpecialValues;
		private static Dictionary<string, int> elementKinds;
		public PropertyListValue()
		{
		}
		public PropertyListValue(object value)
		{
			content = value;
		}
		public PropertyListValue(PropertyListDictionary dictionary)
		{
			content = dictionary;
		}
		public PropertyListValue(PropertyListArray array)
		{
			content = array;
		}
		public PropertyListValue(XmlDocument document)
		{
			XmlElement root = document.DocumentElement;
			if (root != default(XmlElement) && UVK.I(root.Name, StringTable.Get(14762)))
			{
				foreach (XmlNode child in root.ChildNodes)
				{
					XmlNode node = DCL.I(child);
					XmlElement element = CBL.I(node);
					if (element != default(XmlElement))
					{
						content = PropertyListValue.ParseElement(element);
						break;
					}
				}
			}
		}
		public static PropertyListValue Load(string path)
		{
			return PropertyListValue.Load(path, XQK.I);
		}
		public static PropertyListValue Load(Stream stream)
		{
			return PropertyListValue.Load(stream, XQK.I);
		}
		public static PropertyListValue Load(byte[] data)
		{
			return PropertyListValue.Load(data, XQK.I);
		}
		public static PropertyListValue Load(byte[] data, int offset, int count)
		{
			return PropertyListValue.Load(data, offset, count, XQK.I);
		}
		public static PropertyListValue Load(string path, XQK format)
		{
			FileStream stream = File.OpenRead(path);
			try
			{
				return PropertyListValue.Load(stream, format);
			}
			finally
			{
				if (stream != default(FileStream))
				{
					((IDisposable) stream).Dispose();
				}
			}
		}
		public static PropertyListValue Load(Stream stream, XQK format)
		{
			if (format == XQK.Z)
			{
				DRK reader = new DRK(stream);
				return reader.Z;
			}
			return new NQK(stream).I;
		}
		public static PropertyListValue Load(byte[] data, XQK format)
		{
			byte[] buffer = data;
			int offset = 0;
			int count = data != default(byte[]) ? DYK.I(data) : 0;
			return PropertyListValue.Load(buffer, offset, count, format);
		}
		public static PropertyListValue Load(byte[] data, int offset, int count, XQK format)
		{
			PropertyListValue result;
			if (data != default(byte[]))
			{
				using (MemoryStream stream = new MemoryStream(data, offset, count, false, false))
				{
					result = PropertyListValue.Load(stream, format);
				}
			}
			else
			{
				return new PropertyListValue();
			}
			return result;
		}
		public static PropertyListValue Parse(string text)
		{
			DRK reader = new DRK(text);
			return reader.Z;
		}
		public void Save(string path, XQK format)
		{
			FileStream stream = File.Create(path);
			try
			{
				Save(stream, format);
			}
			finally
			{
				if (stream != default(FileStream))
				{
					((IDisposable) stream).Dispose();
				}
			}
		}
		public void Save(Stream stream, XQK format, Encoding encoding, bool indent, bool standalone)
		{
			if (format == XQK.AB)
			{
				new QQK(this, stream);
			}
			else
			{
				new ERK(this, stream, encoding, indent, standalone);
			}
		}
		public void Save(Stream stream, XQK format)
		{
			this.Save(stream, format, new UTF8Encoding(false, false), true, false);
		}
		public byte[] ToBytes(XQK format)
		{
			MemoryStream stream = new MemoryStream();
			try
			{
				this.Save(stream, format, new UTF8Encoding(false, false), true, false);
				if (stream.Length == stream.Capacity)
				{
					return stream.GetBuffer();
				}
				return stream.ToArray();
			}
			finally
			{
				if (stream != default(MemoryStream))
				{
					((IDisposable) stream).Dispose();
				}
			}
		}
		public void WriteTo(XmlDocument document)
		{
			document.XmlResolver = FBL.I;
			XmlDeclaration declaration = document.CreateXmlDeclaration(StringTable.Get(15036), StringTable.Get(15043), QXK.I);
			document.AppendChild(declaration);
			XmlDocumentType documentType = document.CreateDocumentType(StringTable.Get(14762), StringTable.Get(15054), StringTable.Get(15109), QXK.I);
			document.AppendChild(documentType);
			XmlElement root = document.CreateElement(StringTable.Get(14762));
			root.SetAttribute(StringTable.Get(15202), StringTable.Get(15036));
			document.AppendChild(root);
			PropertyListValue.AppendValue(root, content);
		}
		public XmlDocument ToXmlDocument()
		{
			XmlDocument document = new XmlDocument();
			this.WriteTo(document);
			return document;
		}
		public string ToXmlString(bool indent)
		{
			StringBuilder builder = new StringBuilder();
			XmlWriter writer;
			if (indent)
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.CheckCharacters = false;
				settings.Indent = indent;
				settings.NewLineChars = Environment.NewLine;
				writer = XmlWriter.Create(builder, settings);
			}
			else
			{
				writer = XmlWriter.Create(builder);
			}
			this.ToXmlDocument().Save(writer);
			writer.Flush();
			return builder.ToString();
		}
		public string ToXmlString()
		{
			return this.ToXmlDocument().OuterXml;
		}
		public override string ToString()
		{
			return this.ToXmlString(true);
		}
		public static object ParseElement(XmlElement element)
		{
			string text = element.InnerText;
			string name = element.Name.ToLower();
			if (name != null)
			{
				if (elementKinds == null)
				{
					Dictionary<string, int> kinds = new Dictionary<string, int>(10);
					kinds.Add(StringTable.Get(15217), 0);
					kinds.Add(StringTable.Get(15230), 1);
					kinds.Add(StringTable.Get(15239), 2);
					kinds.Add(StringTable.Get(15254), 3);
					kinds.Add(StringTable.Get(15263), 4);
					kinds.Add(StringTable.Get(15272), 5);
					kinds.Add(StringTable.Get(15283), 6);
					kinds.Add(StringTable.Get(9430), 7);
					kinds.Add(StringTable.Get(14936), 8);
					kinds.Add(StringTable.Get(14773), 9);
					elementKinds = kinds;
				}
				int kind;
				if (elementKinds.TryGetValue(name, out kind))
				{
					switch (kind)
					{
					case 0:
						{
							return text;
						}
					case 1:
						{
							DateTime date;
							if (DateTime.TryParseExact(element.InnerText, StringTable.Get(6823), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
							{
								return date;
							}
							return DateTime.MinValue;
						}
					case 2:
						{
							long number;
							if (long.TryParse(text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out number))
							{
								if (number >= -2147483648L && number <= 2147483647L)
								{
									return (int) number;
								}
								return number;
							}
							Tracer.TraceMessage(string.Format(StringTable.Get(15292), text), LogLevel.Error);
							return 0L;
						}
					case 3:
						{
							if (text != default(string))
							{
								if (realSpecialValues == null)
								{
									Dictionary<string, int> specials = new Dictionary<string, int>(7);
									specials.Add(StringTable.Get(15357), 0);
									specials.Add(StringTable.Get(15376), 0);
									specials.Add(StringTable.Get(15385), 1);
									specials.Add(StringTable.Get(15404), 1);
									specials.Add(StringTable.Get(15421), 1);
									specials.Add(StringTable.Get(15430), 1);
									specials.Add(StringTable.Get(15437), 2);
									realSpecialValues = specials;
								}
								if (realSpecialValues.TryGetValue(text, out kind))
								{
									switch (kind)
									{
									case 0:
										return double.NegativeInfinity;
									case 1:
										return double.PositiveInfinity;
									case 2:
										return double.NaN;
									}
								}
							}
							return double.Parse(text, NumberStyles.Number | NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo);
						}
					case 4:
						{
							return true;
						}
					case 5:
						{
							return false;
						}
					case 6:
						{
							return null;
						}
					case 7:
						{
							return Convert.FromBase64String(text);
						}
					case 8:
						{
							PropertyListDictionary dictionary = new PropertyListDictionary(element);
							if (dictionary.Count == 1)
							{
								object reference;
								if (dictionary.TryGetValue(StringTable.Get(14724), out reference))
								{
									return new YQK(PropertyListValue.ToInt32(reference));
								}
							}
							return dictionary;
						}
					case 9:
						{
							return new PropertyListArray(element);
						}
					}
				}
			}
			return null;
		}
		public static XmlElement AppendValue(XmlElement parent, object value)
		{
			WQK kind;
			Type type;
			if (value == default(object))
			{
				type = PXK.I;
				kind = WQK.Z;
			}
			else
			{
				type = value.GetType();
				kind = PropertyListValue.GetKind(type);
			}
			return PropertyListValue.AppendValue(parent, kind, value, type);
		}
		private static XmlElement AppendValue(XmlElement parent, WQK kind, object value, Type type)
		{
			string elementName = string.Empty;
			string text = string.Empty;
			XmlElement element = HEL.I;
			switch (kind)
			{
			case WQK.Z:
				elementName = StringTable.Get(15283);
				break;
			case WQK.FB:
				elementName = StringTable.Get(15217);
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
				if (text == default(string))
				{
					text = string.Empty;
				}
				break;
			case WQK.BB:
				elementName = StringTable.Get(15239);
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
				break;
			case WQK.AB:
				if ((bool) value)
				{
					elementName = StringTable.Get(15263);
				}
				else
				{
					elementName = StringTable.Get(15272);
				}
				text = QXK.I;
				break;
			case WQK.CB:
				{
					elementName = StringTable.Get(15254);
					if (RCL.I(value) != default(RCL))
					{
						double doubleValue = Convert.ToDouble(value);
						if (double.IsNegativeInfinity(doubleValue))
						{
							text = StringTable.Get(15357);
						}
						else if (double.IsPositiveInfinity(doubleValue))
						{
							text = StringTable.Get(15385);
						}
						else if (double.IsNaN(doubleValue))
						{
							text = StringTable.Get(15437);
						}
						else
						{
							text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(15444), doubleValue);
						}
					}
					else if (WCL.I(value) != default(WCL))
					{
						float singleValue = Convert.ToSingle(value);
						if (float.IsNegativeInfinity(singleValue))
						{
							text = StringTable.Get(15357);
						}
						else if (float.IsPositiveInfinity(singleValue))
						{
							text = StringTable.Get(15385);
						}
						else if (float.IsNaN(singleValue))
						{
							text = StringTable.Get(15437);
						}
						else
						{
							text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(15444), singleValue);
						}
					}
					else if (QCL.I(value) != default(QCL))
					{
						decimal decimalValue = Convert.ToDecimal(value);
						text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(15444), decimalValue);
					}
					break;
				}
			case WQK.DB:
				{
					elementName = StringTable.Get(15230);
					DateTime date = (DateTime) value;
					text = PropertyListValue.FormatDate(date);
					break;
				}
			case WQK.EB:
				{
					elementName = StringTable.Get(9430);
					text = Convert.ToBase64String(RWK.I(value), Base64FormattingOptions.InsertLineBreaks);
					if (text == default(string))
					{
						text = string.Empty;
					}
					break;
				}
			case WQK.HB:
				{
					elementName = StringTable.Get(14773);
					element = parent.OwnerDocument.CreateElement(elementName);
					parent.AppendChild(element);
					MBL.I(value).WriteTo(element);
					return element;
				}
			case WQK.IB:
				{
					elementName = StringTable.Get(14936);
					element = parent.OwnerDocument.CreateElement(elementName);
					parent.AppendChild(element);
					KBL.I(value).WriteTo(element);
					return element;
				}
			case WQK.GB:
				{
					elementName = StringTable.Get(14936);
					element = parent.OwnerDocument.CreateElement(elementName);
					XmlElement keyElement = parent.OwnerDocument.CreateElement(StringTable.Get(14784));
					element.AppendChild(keyElement);
					keyElement.InnerText = StringTable.Get(14724);
					XmlElement numberElement = parent.OwnerDocument.CreateElement(StringTable.Get(15239));
					element.AppendChild(numberElement);
					numberElement.InnerText = Convert.ToString(PropertyListValue.ToInt32(value), CultureInfo.InvariantCulture);
					parent.AppendChild(element);
					return element;
				}
			default:
				{
					string message = StringTable.Get(15459) + type.Name;
					Trace.WriteLine(message);
					throw new NotSupportedException(message);
				}
			}
			if (!string.IsNullOrEmpty(elementName))
			{
				element = parent.OwnerDocument.CreateElement(elementName);
				parent.AppendChild(element);
				if (text != default(string))
				{
					if (!string.IsNullOrEmpty(text))
					{
						element.InnerText = text;
					}
				}
			}
			return element;
		}
		public static WQK GetKind(object value)
		{
			if (value == default(object))
			{
				return WQK.Z;
			}
			return PropertyListValue.GetKind(value.GetType());
		}
		public static WQK GetKind(Type type)
		{
			if (type == default(Type))
			{
				return WQK.Z;
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				{
					return WQK.AB;
				}
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				{
					return WQK.BB;
				}
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				{
					return WQK.CB;
				}
			case TypeCode.String:
				{
					return WQK.FB;
				}
			case TypeCode.DateTime:
				{
					return WQK.DB;
				}
			case TypeCode.Object:
				{
					if (type == typeof(byte[]))
					{
						return WQK.EB;
					}
					if (type == typeof(PropertyListArray))
					{
						return WQK.HB;
					}
					if (type == typeof(PropertyListDictionary))
					{
						return WQK.IB;
					}
					if (type == typeof(YQK))
					{
						return WQK.GB;
					}
					if (type == Type.GetTypeFromHandle(GEL.I()))
					{
						return WQK.BB;
					}
					break;
				}
			case TypeCode.Empty:
				{
					return WQK.Z;
				}
			}
			return WQK.I;
		}
		public static string FormatDate(DateTime date)
		{
			DateTime universal = date.ToUniversalTime();
			return universal.ToString(StringTable.Get(6823), CultureInfo.InvariantCulture);
		}
		public static DateTime ParseDate(string text)
		{
			DateTime date;
			if (!DateTime.TryParseExact(text, StringTable.Get(6823), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
			{
				date = DateTime.MinValue;
			}
			return date;
		}
		public static long ToInt64(object value)
		{
			if (value == default(object))
			{
				throw new ArgumentNullException(StringTable.Get(15004));
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte:
				{
					return (sbyte) value;
				}
			case TypeCode.Int16:
				{
					return (short) value;
				}
			case TypeCode.Int32:
				{
					return (int) value;
				}
			case TypeCode.Int64:
				{
					return (long) value;
				}
			case TypeCode.Byte:
				{
					return (byte) value;
				}
			case TypeCode.UInt16:
				{
					return (ushort) value;
				}
			case TypeCode.UInt32:
				{
					return (uint) value;
				}
			case TypeCode.UInt64:
				{
					return (long) ((ulong) value);
				}
			}
			return Convert.ToInt64(value);
		}
		public static int ToInt32(object value)
		{
			if (value == default(object))
			{
				throw new ArgumentNullException(StringTable.Get(15004));
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte:
				{
					return (sbyte) value;
				}
			case TypeCode.Int16:
				{
					return (short) value;
				}
			case TypeCode.Int32:
				{
					return (int) value;
				}
			case TypeCode.Int64:
				{
					return (int) ((long) value);
				}
			case TypeCode.Byte:
				{
					return (byte) value;
				}
			case TypeCode.UInt16:
				{
					return (ushort) value;
				}
			case TypeCode.UInt32:
				{
					return (int) ((uint) value);
				}
			case TypeCode.UInt64:
				{
					return (int) ((ulong) value);
				}
			}
			return (int) Convert.ToInt64(value);
		}
		public object Value
		{
			get
			{
				return content;
			}
			set
			{
				content = value;
			}
		}
		public PropertyListDictionary AsDictionary
		{
			get
			{
				if (content == default(object))
				{
					content = new PropertyListDictionary();
				}
				return KBL.I(content);
			}
			set
			{
				content = value;
			}
		}
		public PropertyListArray AsArray
		{
			get
			{
				if (content == default(object))
				{
					content = new PropertyListArray();
				}
				return MBL.I(content);
			}
			set
			{
				content = value;
			}
		}
		public WQK Kind
		{
			get
			{
				return GetKind(content);
			}
		}
	}
}
