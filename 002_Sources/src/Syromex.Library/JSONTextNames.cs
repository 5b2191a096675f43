/*
 * Supplies the element and attribute names, the special number tokens, the format strings and the
 * log and exception messages used by TextSerializer and TextDeserializer. Each property looks up
 * its text in StringTable by number on every access. The reader and writer agree on names only
 * because both go through these same properties.
 */
namespace Syromex.Library
{
	/// <summary>
	/// Element, attribute and message texts used by the text serialization of JSON values.
	/// </summary>
	internal static class JSONTextNames
	{
		/// <summary>
		/// Element names, which the reader dispatches on by exact string comparison.
		/// </summary>
		public static string KeyElement { get { return StringTable.Get(14784); } }

		public static string StringElement { get { return StringTable.Get(15217); } }

		public static string IntegerElement { get { return StringTable.Get(15239); } }

		public static string DoubleElement { get { return StringTable.Get(15254); } }

		public static string DateTimeElement { get { return StringTable.Get(15230); } }

		public static string TrueElement { get { return StringTable.Get(15263); } }

		public static string FalseElement { get { return StringTable.Get(15272); } }

		public static string ByteArrayElement { get { return StringTable.Get(9430); } }

		public static string DocumentElement { get { return StringTable.Get(14936); } }

		public static string ArrayElement { get { return StringTable.Get(14773); } }

		public static string RootElement { get { return StringTable.Get(14762); } }

		public static string NullElement { get { return StringTable.Get(15283); } }

		/// <summary>
		/// The only key of the document shape that stands for a JSONObject.
		/// </summary>
		public static string ObjectKey { get { return StringTable.Get(14724); } }

		/// <summary>
		/// Written on the root element and compared against Version when reading.
		/// </summary>
		public static string VersionAttribute { get { return StringTable.Get(15202); } }

		public static string Version { get { return StringTable.Get(15036); } }

		public static string DocTypePublicId { get { return StringTable.Get(15054); } }

		public static string DocTypeSystemId { get { return StringTable.Get(15109); } }

		public static string NegativeInfinity { get { return StringTable.Get(15357); } }

		/// <summary>
		/// The alternative spellings are only recognised when reading, and the writer always uses
		/// the primary tokens.
		/// </summary>
		public static string NegativeInfinityAlternative { get { return StringTable.Get(15376); } }

		public static string PositiveInfinity { get { return StringTable.Get(15385); } }

		public static string PositiveInfinityAlternative1 { get { return StringTable.Get(15404); } }

		public static string PositiveInfinityAlternative2 { get { return StringTable.Get(15421); } }

		public static string PositiveInfinityAlternative3 { get { return StringTable.Get(15430); } }

		public static string NaN { get { return StringTable.Get(15437); } }

		/// <summary>
		/// Composite format string passed to string.Format with the number as its only argument.
		/// </summary>
		public static string FloatingPointFormat { get { return StringTable.Get(15444); } }

		/// <summary>
		/// Exact format passed to DateTime.TryParseExact when reading.
		/// </summary>
		public static string TimeStampFormat { get { return StringTable.Get(6823); } }

		/// <summary>
		/// Messages used for logging and for the exceptions the reader throws.
		/// </summary>
		public static string ReadStringFailed { get { return StringTable.Get(15522); } }

		public static string Int64ParsingFailed { get { return StringTable.Get(15292); } }

		public static string MissingValueForKey { get { return StringTable.Get(15573); } }

		public static string InvalidKey { get { return StringTable.Get(15719); } }

		public static string UnsupportedVersion { get { return StringTable.Get(15857); } }
	}
}
