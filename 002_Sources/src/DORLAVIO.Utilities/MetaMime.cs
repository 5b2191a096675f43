/*
 * Converts between file extensions, MIME types and header strings using four lookup tables that
 * the static constructor fills once: extension to MIME (`mimeMap`), MIME to extension
 * (`extensionMap`), header to MIME (`headerMap`) and MIME to header (`mimeHeaderMap`). Lookups
 * normalize their input first: extensions are trimmed, stripped of leading dots and lowercased,
 * while MIME types and headers are only lowercased; `GetExtension` uses its input as given. When a
 * MIME type has no header entry, the header lookups fall back to formatting one resource pattern
 * with an extension. `MetaMedia.GetByExtension` relies on `GetMimeType` when its own extension
 * table has no match.
 */
using System;
using System.Collections.Generic;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// This class defines the well-known MIME content-types.
	/// </summary>
	public static class MetaMime {
		// Header -> Mime type
		private static Dictionary<string, string> headerMap;
		// Mime type -> Header
		private static Dictionary<string, string> mimeHeaderMap;

		// Defines some well known mime type names.
		public const string Plain = "text/plain";
		public const string Mp4 = "video/mp4";
		public const string Mp3 = "audio/mpeg";
		public const string Jpeg = "image/jpeg";
		public const string Png = "image/png";
		public const string Gif = "image/gif";
		public const string TextVCard = "text/vcard";
		public const string TextXVCard = "text/x-vcard";
		public const string EpubZipDocument = "application/epub+zip";
		public const string Zip = "application/zip";
		public const string IPhone = "application/iphone";
		public const string AppSmil = "application/smil";
		public const string Binary = "application/octet-stream";

		// Mime type -> Extension
		private static Dictionary<string, string> extensionMap;
		// Extension -> Mime type
		private static Dictionary<string, string> mimeMap;

		/// <summary>
		/// The static constructor runs once, before any static member is first used, so every
		/// lookup sees fully built tables. `mimeMap` must be built before the loop at the end, and
		/// `extensionMap` must already exist when that loop adds to it. A duplicate key in any
		/// initializer makes `Add` throw, which leaves the whole type unusable.
		/// </summary>
		static MetaMime() {
			// Keys are matched against a lowercased header in `GetMimeTypeByHeader`, so a key
			// stored with any uppercase letters would never be found.
			headerMap = new Dictionary<string, string>() {
				{ ResourceStrings.Get(10456), ResourceStrings.Get(10479) },
				{ ResourceStrings.Get(10500), ResourceStrings.Get(9960) },
				{ ResourceStrings.Get(10521), ResourceStrings.Get(10544) },
				{ ResourceStrings.Get(10565), ResourceStrings.Get(10588) },
				{ ResourceStrings.Get(10609), ResourceStrings.Get(10646) },
				{ ResourceStrings.Get(10665), ResourceStrings.Get(10700) },
				{ ResourceStrings.Get(10723), ResourceStrings.Get(10758) },
				{ ResourceStrings.Get(10777), ResourceStrings.Get(10828) },
				{ ResourceStrings.Get(10859), ResourceStrings.Get(10898) },
				{ ResourceStrings.Get(10917), ResourceStrings.Get(10956) },
				{ ResourceStrings.Get(10975), ResourceStrings.Get(10000) },
				{ ResourceStrings.Get(11002), ResourceStrings.Get(9918) },
				{ ResourceStrings.Get(11023), ResourceStrings.Get(9939) },
				{ ResourceStrings.Get(11048), ResourceStrings.Get(11093) },
				{ ResourceStrings.Get(11162), ResourceStrings.Get(11197) },
				{ ResourceStrings.Get(11256), ResourceStrings.Get(11303) },
				{ ResourceStrings.Get(11374), ResourceStrings.Get(11417) },
				{ ResourceStrings.Get(11484), ResourceStrings.Get(11577) }
			};

			// Several MIME types may share one header: entries 9939 and 10402 both map to header
			// 11023. Some MIME keys here, such as 11725, 11750 and 11794, have no matching pair in
			// `headerMap`, so the two header tables are not exact inverses.
			mimeHeaderMap = new Dictionary<string, string>() {
				{ ResourceStrings.Get(10479), ResourceStrings.Get(10456) },
				{ ResourceStrings.Get(9960), ResourceStrings.Get(10500) },
				{ ResourceStrings.Get(10646), ResourceStrings.Get(10609) },
				{ ResourceStrings.Get(11725), ResourceStrings.Get(10665) },
				{ ResourceStrings.Get(10758), ResourceStrings.Get(10723) },
				{ ResourceStrings.Get(10544), ResourceStrings.Get(10521) },
				{ ResourceStrings.Get(11750), ResourceStrings.Get(11771) },
				{ ResourceStrings.Get(10588), ResourceStrings.Get(10565) },
				{ ResourceStrings.Get(10898), ResourceStrings.Get(10859) },
				{ ResourceStrings.Get(10956), ResourceStrings.Get(10917) },
				{ ResourceStrings.Get(10000), ResourceStrings.Get(10975) },
				{ ResourceStrings.Get(10828), ResourceStrings.Get(10777) },
				{ ResourceStrings.Get(9939), ResourceStrings.Get(11023) },
				{ ResourceStrings.Get(10402), ResourceStrings.Get(11023) },
				{ ResourceStrings.Get(9918), ResourceStrings.Get(11002) },
				{ ResourceStrings.Get(11577), ResourceStrings.Get(11484) },
				{ ResourceStrings.Get(11794), ResourceStrings.Get(11839) },
				{ ResourceStrings.Get(11093), ResourceStrings.Get(11048) },
				{ ResourceStrings.Get(11197), ResourceStrings.Get(11162) },
				{ ResourceStrings.Get(11303), ResourceStrings.Get(11256) },
				{ ResourceStrings.Get(11417), ResourceStrings.Get(11374) }
			};

			// These two seeded entries come before the inversion loop. That loop only adds missing
			// keys, so for these MIME types the seeded extensions win over any other extension in
			// `mimeMap`. Both seeded extensions, 11905 and 11953, are also keys of `mimeMap`.
			extensionMap = new Dictionary<string, string>() {
				{ ResourceStrings.Get(11866), ResourceStrings.Get(11905) },
				{ ResourceStrings.Get(11914), ResourceStrings.Get(11953) }
			};

			// Keys are compared with extensions that are already lowercased and have no leading
			// dot, so keys must be stored the same way. Many extensions share one MIME type; for
			// example, 12052 is the value for 12045, 12073, 12082, 12362, 12369 and 12650.
			mimeMap = new Dictionary<string, string>() {
				{ ResourceStrings.Get(11962), ResourceStrings.Get(11969) },
				{ ResourceStrings.Get(11992), ResourceStrings.Get(11999) },
				{ ResourceStrings.Get(12020), ResourceStrings.Get(11969) },
				{ ResourceStrings.Get(12029), ResourceStrings.Get(11999) },
				{ ResourceStrings.Get(12038), ResourceStrings.Get(10000) },
				{ ResourceStrings.Get(12045), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12073), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12082), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12089), ResourceStrings.Get(12096) },
				{ ResourceStrings.Get(12127), ResourceStrings.Get(12134) },
				{ ResourceStrings.Get(12169), ResourceStrings.Get(10898) },
				{ ResourceStrings.Get(12176), ResourceStrings.Get(10828) },
				{ ResourceStrings.Get(12183), ResourceStrings.Get(12190) },
				{ ResourceStrings.Get(12223), ResourceStrings.Get(12230) },
				{ ResourceStrings.Get(12253), ResourceStrings.Get(12264) },
				{ ResourceStrings.Get(12299), ResourceStrings.Get(12306) },
				{ ResourceStrings.Get(12353), ResourceStrings.Get(12306) },
				{ ResourceStrings.Get(12362), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12369), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12378), ResourceStrings.Get(12385) },
				{ ResourceStrings.Get(12414), ResourceStrings.Get(12421) },
				{ ResourceStrings.Get(12450), ResourceStrings.Get(12457) },
				{ ResourceStrings.Get(12480), ResourceStrings.Get(12487) },
				{ ResourceStrings.Get(12516), ResourceStrings.Get(12521) },
				{ ResourceStrings.Get(12566), ResourceStrings.Get(12575) },
				{ ResourceStrings.Get(12620), ResourceStrings.Get(12627) },
				{ ResourceStrings.Get(12650), ResourceStrings.Get(12052) },
				{ ResourceStrings.Get(12657), ResourceStrings.Get(12662) },
				{ ResourceStrings.Get(12679), ResourceStrings.Get(12686) },
				{ ResourceStrings.Get(12705), ResourceStrings.Get(12710) },
				{ ResourceStrings.Get(12731), ResourceStrings.Get(9979) },
				{ ResourceStrings.Get(12738), ResourceStrings.Get(9979) },
				{ ResourceStrings.Get(12745), ResourceStrings.Get(12752) },
				{ ResourceStrings.Get(12783), ResourceStrings.Get(9979) },
				{ ResourceStrings.Get(12790), ResourceStrings.Get(12797) },
				{ ResourceStrings.Get(12820), ResourceStrings.Get(12827) },
				{ ResourceStrings.Get(12850), ResourceStrings.Get(12857) },
				{ ResourceStrings.Get(12880), ResourceStrings.Get(9979) },
				{ ResourceStrings.Get(12889), ResourceStrings.Get(12896) },
				{ ResourceStrings.Get(12915), ResourceStrings.Get(12922) },
				{ ResourceStrings.Get(12941), ResourceStrings.Get(12948) },
				{ ResourceStrings.Get(12973), ResourceStrings.Get(12948) },
				{ ResourceStrings.Get(12982), ResourceStrings.Get(12948) },
				{ ResourceStrings.Get(12991), ResourceStrings.Get(12996) },
				{ ResourceStrings.Get(13019), ResourceStrings.Get(13024) },
				{ ResourceStrings.Get(13065), ResourceStrings.Get(13024) },
				{ ResourceStrings.Get(13072), ResourceStrings.Get(13079) },
				{ ResourceStrings.Get(13102), ResourceStrings.Get(13109) },
				{ ResourceStrings.Get(13138), ResourceStrings.Get(12996) },
				{ ResourceStrings.Get(13145), ResourceStrings.Get(13152) },
				{ ResourceStrings.Get(13173), ResourceStrings.Get(13152) },
				{ ResourceStrings.Get(13182), ResourceStrings.Get(13189) },
				{ ResourceStrings.Get(13222), ResourceStrings.Get(13231) },
				{ ResourceStrings.Get(13256), ResourceStrings.Get(13263) },
				{ ResourceStrings.Get(10128), ResourceStrings.Get(13282) },
				{ ResourceStrings.Get(13301), ResourceStrings.Get(13308) },
				{ ResourceStrings.Get(13327), ResourceStrings.Get(13334) },
				{ ResourceStrings.Get(13365), ResourceStrings.Get(10758) },
				{ ResourceStrings.Get(13372), ResourceStrings.Get(10646) },
				{ ResourceStrings.Get(13379), ResourceStrings.Get(13386) },
				{ ResourceStrings.Get(13405), ResourceStrings.Get(10479) },
				{ ResourceStrings.Get(13414), ResourceStrings.Get(10479) },
				{ ResourceStrings.Get(13421), ResourceStrings.Get(10479) },
				{ ResourceStrings.Get(13428), ResourceStrings.Get(9960) },
				{ ResourceStrings.Get(13435), ResourceStrings.Get(10588) },
				{ ResourceStrings.Get(13442), ResourceStrings.Get(10588) },
				{ ResourceStrings.Get(13451), ResourceStrings.Get(11725) },
				{ ResourceStrings.Get(13458), ResourceStrings.Get(13465) },
				{ ResourceStrings.Get(13486), ResourceStrings.Get(13465) },
				{ ResourceStrings.Get(13495), ResourceStrings.Get(13504) },
				{ ResourceStrings.Get(11905), ResourceStrings.Get(11750) },
				{ ResourceStrings.Get(11953), ResourceStrings.Get(10544) },
				{ ResourceStrings.Get(13541), ResourceStrings.Get(9918) },
				{ ResourceStrings.Get(13548), ResourceStrings.Get(13555) },
				{ ResourceStrings.Get(13574), ResourceStrings.Get(13555) },
				{ ResourceStrings.Get(13583), ResourceStrings.Get(13590) },
				{ ResourceStrings.Get(13607), ResourceStrings.Get(9939) },
				{ ResourceStrings.Get(13614), ResourceStrings.Get(13621) },
				{ ResourceStrings.Get(13638), ResourceStrings.Get(10313) },
				{ ResourceStrings.Get(13645), ResourceStrings.Get(10313) },
				{ ResourceStrings.Get(10135), ResourceStrings.Get(10019) },
				{ ResourceStrings.Get(10142), ResourceStrings.Get(10203) },
				{ ResourceStrings.Get(10165), ResourceStrings.Get(10097) },
				{ ResourceStrings.Get(13654), ResourceStrings.Get(13661) },
				{ ResourceStrings.Get(10149), ResourceStrings.Get(10282) },
				{ ResourceStrings.Get(10156), ResourceStrings.Get(10056) },
				{ ResourceStrings.Get(13710), ResourceStrings.Get(13717) },
				{ ResourceStrings.Get(13764), ResourceStrings.Get(13771) },
				{ ResourceStrings.Get(13820), ResourceStrings.Get(13827) },
				{ ResourceStrings.Get(13886), ResourceStrings.Get(13827) },
				{ ResourceStrings.Get(13893), ResourceStrings.Get(13902) },
				{ ResourceStrings.Get(14046), ResourceStrings.Get(14055) },
				{ ResourceStrings.Get(14187), ResourceStrings.Get(11577) },
				{ ResourceStrings.Get(14196), ResourceStrings.Get(14205) }
			};

			// Fills the reverse table from `mimeMap` so that `GetExtension` can answer for every
			// MIME type known here.
			foreach (KeyValuePair<string, string> kv in mimeMap) {
				// When several extensions share a MIME type, only the first one the enumeration
				// reaches is kept. Dictionary enumeration order is not a documented guarantee, so
				// the chosen extension for such a type is not specified.
				if (!extensionMap.ContainsKey(kv.Value)) {
					extensionMap.Add(kv.Value, kv.Key);
				}
			}
		}

		/// <summary>
		/// This static method returns the mime type for the specified file name.
		/// </summary>
		/// <param name="fileName">A file name with or without path information.</param>
		/// <returns>The mime type, or an empty string.</returns>
		public static string Get(string fileName) {
			// A null or empty name returns at once, without calling `RelativeFileNameInfo`.
			if (!string.IsNullOrEmpty(fileName)) {
				// The string returned by `RelativeFileNameInfo` is passed on as the extension and
				// normalized again inside `GetMimeType`.
				return GetMimeType(MetaFileNameInfo.RelativeFileNameInfo(fileName));
			} else {
				return String.Empty;
			}
		}

		/// <summary>
		/// Retrieves the mime type for the specified file extension.
		/// </summary>
		/// <param name="extension">A file extension, with or without a leading dot.</param>
		/// <returns>The mime type, or an empty string.</returns>
		public static string GetMimeType(string extension) {
			string mime = String.Empty;

			if (!string.IsNullOrEmpty(extension)) {
				// `Trim` must run before `TrimStart`, otherwise a leading space would stop the dot
				// from being removed: " .mp3" would stay unchanged after `TrimStart('.')`.
				string trimmedExt = extension.Trim();
				// `TrimStart` removes every leading dot and `ToLower` makes the match
				// case-insensitive, so "..MP3", ".mp3" and "Mp3" all become "mp3".
				string ext = trimmedExt.TrimStart('.').ToLower();

				// The lookup result replaces the initial value of `mime` whether or not the
				// extension is found.
				mimeMap.TryGetValue(ext, out mime);
			}

			return mime;
		}

		/// <summary>
		/// This static method returns the extension for a mime type.
		/// </summary>
		/// <param name="mimeType">The mime type.</param>
		/// <returns>The extension, or null if there is none.</returns>
		public static string GetExtension(string mimeType) {
			string value = String.Empty;
			// Unlike the other lookups, the MIME type is neither trimmed nor lowercased here, so
			// it must match the stored key exactly, including case.
			extensionMap.TryGetValue(mimeType, out value);
			return value;
		}

		/// <summary>
		/// This static method returns the header field for a mime type.
		/// </summary>
		/// <param name="mimeType">The mime type.</param>
		/// <returns>The header, or an empty string.</returns>
		public static string GetHeader(string mimeType) {
			string value = String.Empty;

			if (!string.IsNullOrEmpty(mimeType)) {
				// Lowercasing lets callers pass "Text/Plain" or "text/plain" and get the same
				// result, provided the stored keys are lowercase.
				mimeType = mimeType.ToLower();

				// A direct header entry takes priority; the composed header below is used only
				// when the MIME type has no entry in `mimeHeaderMap`.
				if (!mimeHeaderMap.TryGetValue(mimeType, out value)) {
					// The extension comes from `extensionMap`, so for a MIME type shared by
					// several extensions the header is built from the one chosen during
					// construction.
					string extName = GetExtension(mimeType);

					if (!string.IsNullOrEmpty(extName)) {
						// The composed header is built by inserting the extension into the
						// resource pattern. If the MIME type has no extension either, no header is
						// composed.
						value = String.Format(ResourceStrings.Get(10435), extName);
					}
				}
			}

			return value;
		}

		/// <summary>
		/// This static method returns the header field for a file extension.
		/// </summary>
		/// <param name="extension">A file extension, with or without a leading dot.</param>
		/// <returns>The header, or an empty string.</returns>
		public static string GetHeaderByExtension(string extension) {
			// An empty input skips every step below and returns an empty string.
			string header = String.Empty;

			if (!string.IsNullOrEmpty(extension)) {
				string trimmedExt = extension.Trim();
				// Normalizes the extension the same way `GetMimeType` does, so `extPart` is also
				// the form used in the fallback header.
				string extPart = trimmedExt.TrimStart('.').ToLower();

				// Passing the already normalized extension is harmless, because `GetMimeType`
				// normalizes again and gets the same result.
				string mime = GetMimeType(extPart);

				// Because of short-circuiting, `mimeHeaderMap` is searched only when a MIME type
				// was found. An unknown extension such as "abc" therefore skips the table and gets
				// a header composed from "abc".
				if (string.IsNullOrEmpty(mime) || !mimeHeaderMap.TryGetValue(mime, out header)) {
					// Compose the header from the extension.
					header = String.Format(ResourceStrings.Get(10435), extPart);
				}
			}

			return header;
		}

		/// <summary>
		/// This static method returns the mime type for a header field.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <returns>The mime type, or an empty string.</returns>
		public static string GetMimeTypeByHeader(string header) {
			string mime = String.Empty;

			if (!string.IsNullOrEmpty(header)) {
				// The header is lowercased but not trimmed, so surrounding spaces cause a miss.
				headerMap.TryGetValue(header.ToLower(), out mime);
			}

			return mime;
		}
	}
}
