/*
 * Writes a JSON value as XML through an XmlWriter, producing the form TextDeserializer reads back.
 * The constructor does all the work: it writes a DOCTYPE and a versioned root element, and then
 * WriteElementValue dispatches on the value's content type and recurses through documents, arrays
 * and objects. Documents are written as a key element followed by a value element for each entry.
 * The writer is flushed and disposed when the constructor's using block ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Syromex.Library
{
	/// <summary>
	/// Serializes a JSON value as text (XML).
	/// </summary>
	internal struct TextSerializer
	{
		private XmlWriter xw;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSerializer"/> struct.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="encoding">The encoding.</param>
		/// <param name="indent"><c>true</c> to indent, otherwise <c>false</c>.</param>
		/// <param name="checkCharacters"><c>true</c> check invalid xml characters in values so that an exception is thrown on error, otherwise <c>false</c></param>
		public TextSerializer(JSONValue document, Stream stream, Encoding encoding, bool indent, bool checkCharacters)
		{
			// The stream stays open afterwards because CloseOutput is false, so the caller keeps
			// ownership of it.
			using (this.xw = XmlWriter.Create(stream, TextSerializerWriterSettings(encoding, indent, checkCharacters)))
			{
				this.WriteDocument(document);
			}
		}

		private static XmlWriterSettings TextSerializerWriterSettings(Encoding encoding, bool indent, bool checkCharacters)
		{
			var settings = new XmlWriterSettings();
			settings.CheckCharacters = checkCharacters;
			settings.Encoding = encoding;
			settings.Indent = indent;
			settings.CloseOutput = false;
			// With this set, WriteStartDocument writes no XML declaration.
			settings.OmitXmlDeclaration = true;

			return settings;
		}

		/// <summary>
		/// Writes the document.
		/// </summary>
		/// <param name="document">The document.</param>
		private void WriteDocument(JSONValue document)
		{
			this.xw.WriteStartDocument();
			// This DOCTYPE is why the reader's settings must allow DTDs.
			this.xw.WriteDocType(JSONTextNames.RootElement, JSONTextNames.DocTypePublicId, JSONTextNames.DocTypeSystemId, null);
			this.xw.WriteStartElement(JSONTextNames.RootElement);
			// The reader logs any other version value but still reads the content.
			this.xw.WriteAttributeString(JSONTextNames.VersionAttribute, JSONTextNames.Version);
			this.WriteElementValue(document.Value);
			this.xw.WriteEndElement(); //end root element
			this.xw.WriteEndDocument();
		}

		private void WriteElementValue(object value)
		{
			switch (JSONValue.GetJSONValueValueType(value))
			{
				case ValueContentType.String:
					this.WriteString((string)value);
					break;
				case ValueContentType.Integer:
					this.WriteInteger(value);
					break;
				case ValueContentType.Float:
					// A decimal is converted to double, and a float goes to the same element, so
					// both read back as double.
					if (value is double)
					{
						this.WriteDouble((double)value);
					}
					else if (value is decimal)
					{
						this.WriteDouble(Convert.ToDouble(value));
					}
					else
					{
						this.WriteFloat((float)value);
					}

					break;
				case ValueContentType.DateTime:
					this.WriteDateTime((DateTime)value);
					break;
				case ValueContentType.ByteArray:
					this.WriteByteArray((byte[])value);
					break;
				case ValueContentType.Boolean:
					this.WriteBoolean((bool)value);
					break;
				case ValueContentType.Document:
					this.WriteJSONDocument((JSONDocument)value);
					break;
				case ValueContentType.Array:
					this.WriteJSONArray((JSONArray)value);
					break;
				case ValueContentType.Object:
					this.WriteJSONObject((JSONObject)value);
					break;
				case ValueContentType.Null:
					this.WriteNullValue(value);
					break;
			}
		}

		private void WriteElement(string name, string value)
		{
			this.xw.WriteStartElement(name);
			this.xw.WriteString(value);
			this.xw.WriteEndElement();
		}

		private void WriteKeyElement(string name)
		{
			this.WriteElement(JSONTextNames.KeyElement, name);
		}

		private void WriteString(string value)
		{
			this.WriteElement(JSONTextNames.StringElement, value);
		}

		private void WriteInteger(object value)
		{
			// Invariant culture keeps output like "-42" free of group separators, as the
			// Int64.TryParse on the reading side expects.
			this.WriteElement(JSONTextNames.IntegerElement, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		private void WriteBoolean(bool value)
		{
			// The value is carried by the element name alone, and the element has no content.
			var name = value == false ? JSONTextNames.FalseElement : JSONTextNames.TrueElement;
			this.xw.WriteStartElement(name);
			this.xw.WriteEndElement();
		}

		private void WriteDateTime(DateTime value)
		{
			this.WriteElement(JSONTextNames.DateTimeElement, JSONValue.FormatDateTime(value));
		}

		private void WriteDouble(double value)
		{
			string text;
			// Infinities and NaN get fixed tokens, which ReadElementValueAsDouble matches before
			// it parses.
			if (double.IsNegativeInfinity(value))
			{
				text = JSONTextNames.NegativeInfinity;
			}
			else if (double.IsPositiveInfinity(value))
			{
				text = JSONTextNames.PositiveInfinity;
			}
			else if (double.IsNaN(value))
			{
				text = JSONTextNames.NaN;
			}
			else
			{
				// Invariant culture gives a '.' decimal separator, matching the invariant number
				// info the reader parses with.
				text = string.Format(CultureInfo.InvariantCulture, JSONTextNames.FloatingPointFormat, value);
			}

			this.WriteElement(JSONTextNames.DoubleElement, text);
		}

		private void WriteFloat(float value)
		{
			string text;
			if (float.IsNegativeInfinity(value))
			{
				text = JSONTextNames.NegativeInfinity;
			}
			else if (float.IsPositiveInfinity(value))
			{
				text = JSONTextNames.PositiveInfinity;
			}
			else if (float.IsNaN(value))
			{
				text = JSONTextNames.NaN;
			}
			else
			{
				text = string.Format(CultureInfo.InvariantCulture, JSONTextNames.FloatingPointFormat, value);
			}

			this.WriteElement(JSONTextNames.DoubleElement, text);
		}

		private void WriteByteArray(byte[] value)
		{
			// InsertLineBreaks wraps the Base64 text every 76 characters, and the reader's
			// FromBase64String skips those breaks.
			this.WriteElement(JSONTextNames.ByteArrayElement, Convert.ToBase64String(value, Base64FormattingOptions.InsertLineBreaks));
		}

		private void WriteNullValue(object value)
		{
			// Null becomes an empty element, and the reader sets null from its name.
			this.xw.WriteStartElement(JSONTextNames.NullElement);
			this.xw.WriteEndElement();
		}

		private void WriteJSONDocument(JSONDocument value)
		{
			this.xw.WriteStartElement(JSONTextNames.DocumentElement);

			// Each key is written before its value, the pair order that ReadElementValueAsDocument
			// requires.
			foreach (var kvp in value)
			{
				var key = kvp.Key;
				this.WriteKeyElement(key);
				var content = kvp.Value;
				this.WriteElementValue(content);
			}

			this.xw.WriteEndElement();
		}

		private void WriteJSONArray(JSONArray value)
		{
			this.xw.WriteStartElement(JSONTextNames.ArrayElement);

			// Items are written without keys, in enumeration order.
			foreach (object item in value)
			{
				this.WriteElementValue(item);
			}

			this.xw.WriteEndElement();
		}

		private void WriteJSONObject(JSONObject value)
		{
			// An object is written as a document with a single ObjectKey entry, and the reader
			// turns that shape back into a JSONObject.
			this.xw.WriteStartElement(JSONTextNames.DocumentElement);
			this.WriteKeyElement(JSONTextNames.ObjectKey);
			this.WriteElementValue(value.Value);
			this.xw.WriteEndElement();
		}
	}
}
