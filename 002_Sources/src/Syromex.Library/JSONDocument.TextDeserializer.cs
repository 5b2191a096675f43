/*
 * Rebuilds a JSON value from its XML text form by reading forward through an XmlReader once,
 * inside the constructor, and keeps the result for the Value property. ReadElement moves to the
 * next start tag and passes it to ReadElementValue, which picks a content reader by the element's
 * name. The document and array readers call ReadElement again for each child, so nesting is
 * handled by recursion. An end tag makes ReadElement return false, and that is what ends each
 * container's child loop. The XmlReader field is the shared cursor, so each reader relies on the
 * one before it having consumed exactly its own element.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Syromex.Library
{
	/// <summary>
	/// Deserializes the text (XML) form of a JSON value.
	/// </summary>
	internal struct TextDeserializer
	{
		/// <summary>
		/// Result of the parse, set once by either constructor and returned by Value.
		/// </summary>
		private JSONValue root;
		/// <summary>
		/// Cursor shared by all read methods; it can only be used while a constructor's using block
		/// is open.
		/// </summary>
		private XmlReader xr;
		private StreamReader sr;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDeserializer"/> struct.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public TextDeserializer(Stream stream)
		{
			this.root = null;
			// The XmlReader and StreamReader are disposed in reverse order when their blocks end,
			// so the whole parse has to finish inside them.
			using (var sr = this.sr = new StreamReader(new UnicodeReadabilityStream(stream)))
			{
				using (this.xr = XmlReader.Create(this.sr, TextDeserializerReaderSettings()))
				{
					this.root = ReadDocument();
				}
			}
		}

		/// <summary>
		/// Parses XML held in a string; no stream reader is involved, so the sr field stays null.
		/// </summary>
		public TextDeserializer(string data)
		{
			this.root = null;
			this.sr = null;

			using (this.xr = XmlReader.Create(new StringReader(data), TextDeserializerReaderSettings()))
			{
				this.root = ReadDocument();
			}
		}

		/// <summary>
		/// Gets the deserialized value.
		/// </summary>
		public JSONValue Value
		{
			get { return this.root; }
		}

		/// <summary>
		/// These settings must match what TextSerializer writes. CloseInput is false, so the text
		/// reader is closed by the constructor's own using block and not by the XmlReader.
		/// </summary>
		private static XmlReaderSettings TextDeserializerReaderSettings()
		{
			var settings = new XmlReaderSettings();
			// With no resolver, the external DTD named in the serializer's DOCTYPE is not loaded.
			settings.XmlResolver = null;
			settings.CloseInput = false;
			// Accepts characters outside the XML range, matching output written with
			// checkCharacters set to false.
			settings.CheckCharacters = false;
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.IgnoreWhitespace = true;
			// TextSerializer always writes a DOCTYPE, and prohibiting DTDs would make the reader
			// throw on it.
			settings.ProhibitDtd = false;
			return settings;
		}

		/// <summary>
		/// Reads the document.
		/// </summary>
		/// <returns></returns>
		private JSONValue ReadDocument()
		{
			Element documentElement;
			// The first element is expected to be the root element, whose reader returns a
			// JSONValue; the cast depends on that.
			this.ReadElement(out documentElement);

			return (JSONValue)documentElement.value;
		}

		/// <summary>
		/// Reads the next element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns><c>true</c> if element was read; <c>false</c> otherwise.</returns>
		private bool ReadElement(out Element element)
		{
			// Text, whitespace and other non-tag nodes are passed over; only start and end tags
			// stop the loop.
			while (this.xr.Read() == true)
			{
				XmlNodeType nodeType = this.xr.NodeType;
				switch (nodeType)
				{
					case XmlNodeType.Element:
						element = new Element();

						element.name = this.xr.Name;
						// Captured now because, once content is read, the reader no longer sits on
						// the start tag.
						element.isEmpty = this.xr.IsEmptyElement;

						return this.ReadElementValue(ref element);

					// An end tag here belongs to the enclosing container, so false tells its loop
					// that the children are exhausted.
					case XmlNodeType.EndElement:
						element = default(Element);
						return false;
				}
			}

			// End of input also reports that no element was read.
			element = default(Element);
			return false;
		}

		/// <summary>
		/// Reads the content (value) of an element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		private bool ReadElementValue(ref Element element)
		{
			bool readSuccessful = false;
			readSuccessful = true;

			if (element.name == null)
			{
				if (element.isEmpty == true)
				{
					this.xr.Skip();
				}

				return false;
			}

			string name = element.name;
			if (name == JSONTextNames.KeyElement)
			{
				// Marks a key so that ReadElementValueAsDocument can tell it apart from a value.
				element.keyValueElement = true;
				element.value = this.ReadElementValueAsString(ref element);
			}
			else if (name == JSONTextNames.StringElement)
			{
				element.value = this.ReadElementValueAsString(ref element);
			}
			else if (name == JSONTextNames.IntegerElement)
			{
				element.value = this.ReadElementValueAsInt64(ref element);
			}
			else if (name == JSONTextNames.DoubleElement)
			{
				element.value = this.ReadElementValueAsDouble(ref element);
			}
			else if (name == JSONTextNames.DateTimeElement)
			{
				element.value = this.ReadElementValueAsDateTime(ref element);
			}
			else if (name == JSONTextNames.TrueElement)
			{
				element.value = true;
				// Skip moves past the whole element, including its end tag, so that end tag never
				// reaches ReadElement as a container end.
				if (element.isEmpty == false)
				{
					this.xr.Skip(); //A boolean element should not contain any value; skip over it if it does.
				}
			}
			else if (name == JSONTextNames.FalseElement)
			{
				element.value = false;
				if (element.isEmpty == false)
				{
					this.xr.Skip(); //A boolean element should not contain any value; skip over it if it does.
				}
			}
			else if (name == JSONTextNames.ByteArrayElement)
			{
				element.value = this.ReadElementValueAsByteArray(ref element);
			}
			else if (name == JSONTextNames.DocumentElement)
			{
				JSONDocument document = this.ReadElementValueAsDocument(ref element);
				object objectValue;
				// A document with exactly one entry under ObjectKey is the shape WriteJSONObject
				// produces, and it is turned back into a JSONObject; a document whose only key is
				// that key is read the same way.
				if (document.Count == 1 && document.TryGetValue(JSONTextNames.ObjectKey, out objectValue))
				{
					element.value = new JSONObject(JSONValue.FromObject(objectValue));
				}
				else
				{
					element.value = document;
				}
			}
			else if (name == JSONTextNames.ArrayElement)
			{
				element.value = this.ReadElementValueAsArray(ref element);
			}
			else if (name == JSONTextNames.RootElement)
			{
				// The root element wraps the whole value; see ReadElementValueAsObject.
				element.value = this.ReadElementValueAsObject(ref element);
			}
			else if (name == JSONTextNames.NullElement)
			{
				element.value = null;
				if (element.isEmpty == false)
				{
					this.xr.Skip();
				}
			}
			else
			{
				// Unknown element names yield false, which the container loops treat like an end
				// tag.
				readSuccessful = false;
				if (element.isEmpty == true)
				{
					this.xr.Skip();
				}
			}

			return readSuccessful;
		}

		#region Element content readers
		/// <summary>
		/// Reads the content (value) of an element as string.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		private string ReadElementValueAsString(ref Element element)
		{
			// An empty element, such as a self-closing one, yields an empty string, and a failed
			// read is logged and also yields an empty string.
			string returnString = string.Empty;
			if (element.isEmpty == false)
			{
				try
				{
					returnString = this.xr.ReadString();
				}
				catch (Exception e)
				{
					Log.Error(JSONTextNames.ReadStringFailed, e);
				}
			}

			return returnString;
		}

		/// <summary>
		/// Reads the content (value) of an element as DateTime.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		private DateTime ReadElementValueAsDateTime(ref Element element)
		{
			if (element.isEmpty == false)
			{
				var value = this.xr.ReadString();
				DateTime result;
				// Text must match TimeStampFormat exactly, and text without zone information is
				// taken as UTC. Unparsable text or an empty element gives default(DateTime)
				// without logging.
				if (DateTime.TryParseExact(value, JSONTextNames.TimeStampFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result) == true)
				{
					return result;
				}
			}

			return default(DateTime);
		}

		private long ReadElementValueAsInt64(ref Element element)
		{
			if (element.isEmpty == false)
			{
				var value = this.xr.ReadString();
				Int64 result;
				// Invariant integer style allows a sign and surrounding whitespace but no group
				// separators: "-42" gives -42, while "1,000" fails, is logged and yields 0.
				if (Int64.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result) == true)
				{
					return result;
				}
				else
				{
					Log.Write(string.Format(JSONTextNames.Int64ParsingFailed, value), LogLevel.Warning);
				}
			}

			return 0;
		}

		private double ReadElementValueAsDouble(ref Element element)
		{
			if (element.isEmpty == false)
			{
				var value = this.xr.ReadString();
				// Special values are matched as exact tokens before parsing, including alternative
				// spellings that WriteDouble never emits.
				if (value == JSONTextNames.NegativeInfinity
					|| value == JSONTextNames.NegativeInfinityAlternative)
				{
					return double.NegativeInfinity;
				}

				if (value == JSONTextNames.PositiveInfinity
					|| value == JSONTextNames.PositiveInfinityAlternative1
					|| value == JSONTextNames.PositiveInfinityAlternative2
					|| value == JSONTextNames.PositiveInfinityAlternative3)
				{
					return double.PositiveInfinity;
				}

				if (value == JSONTextNames.NaN)
				{
					return double.NaN;
				}

				// Sign, decimal point, group separators and exponent are allowed, so "1.5E+3"
				// gives 1500. Unlike the integer reader, invalid text makes double.Parse throw.
				return double.Parse(value, NumberStyles.Number | NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo);
			}

			return 0;
		}

		private byte[] ReadElementValueAsByteArray(ref Element element)
		{
			if (element.isEmpty == false)
			{
				var value = this.xr.ReadString();
				// FromBase64String ignores whitespace, so the line breaks that WriteByteArray
				// inserts are accepted.
				return Convert.FromBase64String(value);
			}

			// An empty element gives a zero-length array, not null.
			return new byte[0];
		}

		private JSONDocument ReadElementValueAsDocument(ref Element element)
		{
			var document = new JSONDocument();
			if (element.isEmpty == false)
			{
				Element subElement;

				// Children come in pairs, a key element followed by its value element. The loop
				// ends when ReadElement meets this element's end tag.
				while (this.ReadElement(out subElement) == true)
				{
					var key = subElement.value as string;
					if (subElement.keyValueElement == true && string.IsNullOrEmpty(key) == false)
					{
						Element valueElement;

						// A key with no value element after it throws.
						if (this.ReadElement(out valueElement) == true)
						{
							document.Add(key, valueElement.value);
						}
						else
						{
							throw new ArgumentNullException(JSONTextNames.MissingValueForKey);
						}

						continue;
					}

					// Any child in key position that is not a key element with a non-empty string
					// throws.
					throw new ArgumentNullException(JSONTextNames.InvalidKey);
				}
			}
			return document;
		}

		private JSONArray ReadElementValueAsArray(ref Element element)
		{
			var array = new JSONArray();
			if (element.isEmpty == false)
			{
				Element subElement;
				// Each child becomes one item, in document order, until this element's end tag
				// ends the loop.
				while (this.ReadElement(out subElement) == true)
				{
					array.Add(subElement.value);
				}
			}

			return array;
		}

		#endregion

		private JSONValue ReadElementValueAsObject(ref Element element)
		{
			Element content;
			// Only the version attribute is checked: a different value is logged and reading
			// continues, and other attributes are ignored.
			while (this.xr.MoveToNextAttribute() == true)
			{
				var name = this.xr.Name;
				var value = this.xr.Value;
				if (name == JSONTextNames.VersionAttribute)
				{
					if (value != JSONTextNames.Version)
					{
						Log.Write(LogLevel.Error, JSONTextNames.UnsupportedVersion, value);
					}
				}
			}

			if (element.isEmpty == false)
			{
				// Only the first child is read as the root's value; if none is read, content stays
				// default and the value wraps null.
				this.ReadElement(out content);
				return new JSONValue(content.value);
			}

			// A self-closing root yields an empty JSONValue.
			return new JSONValue();
		}

		/// <summary>
		/// Per-element state, passed by ref from ReadElement to the content readers.
		/// </summary>
		private struct Element
		{
			public string name;
			public object value;
			public bool keyValueElement;
			public bool isEmpty;
		}
	}
}
