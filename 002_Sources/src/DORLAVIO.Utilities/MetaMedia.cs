using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Maps file extensions and MIME content-types to media types.
	/// </summary>
	public static class MetaMedia {
		private static Dictionary<string, MediaType> extMap = new Dictionary<string, MediaType>() {
			{ ResourceStrings.Get(10128), MediaType.Image },
			{ ResourceStrings.Get(10135), MediaType.Application },
			{ ResourceStrings.Get(10142), MediaType.Application },
			{ ResourceStrings.Get(10149), MediaType.Playlist },
			{ ResourceStrings.Get(10156), MediaType.Playlist },
			{ ResourceStrings.Get(10165), MediaType.AppInstaller }
		};

		private static Dictionary<string, MediaType> mimeMap = new Dictionary<string, MediaType>() {
			{ ResourceStrings.Get(10172), MediaType.Image },
			{ ResourceStrings.Get(10019), MediaType.Application },
			{ ResourceStrings.Get(10203), MediaType.Application },
			{ ResourceStrings.Get(10282), MediaType.Playlist },
			{ ResourceStrings.Get(10056), MediaType.Playlist },
			{ ResourceStrings.Get(10097), MediaType.AppInstaller },
			{ ResourceStrings.Get(10313), MediaType.Text },
			{ ResourceStrings.Get(10346), MediaType.Text },
			{ ResourceStrings.Get(9939), MediaType.VCard },
			{ ResourceStrings.Get(10377), MediaType.VCard },
			{ ResourceStrings.Get(10402), MediaType.VCard }
		};

		/// <summary>
		/// Returns the best MediaType for the specified file name.
		/// </summary>
		/// <param name="fileName">A file name with or without path information.</param>
		/// <returns>The corresponding MediaType for the extension of the file.</returns>
		public static MediaType Get(string fileName) {
			if (!string.IsNullOrEmpty(fileName)) {
				return GetByExtension(MetaFileNameInfo.RelativeFileNameInfo(fileName));
			} else {
				return MediaType.Unknown;
			}
		}

		/// <summary>
		/// Returns the MediaType for the specified MIME type.
		/// </summary>
		/// <param name="mimeType">A MIME type.</param>
		/// <returns>The corresponding MediaType.</returns>
		public static MediaType GetMimeMedia(string mimeType) {
			MediaType mime = MediaType.Unknown;

			if (mimeType != null) {
				// try to find the Mime type literally first then look for it in parts.
				mimeType = mimeType.ToLower();

				if (mimeMap.TryGetValue(mimeType, out mime)) {
					return mime;
				} else {
					string[] parts = mimeType.Split('/');

					if (2 == parts.Length) {
						// try to find it by category
						string category = parts[0];

						if (string.Equals(category, ResourceStrings.Get(9842))) {
							mime = MediaType.Audio;
						} else if (string.Equals(category, ResourceStrings.Get(9853))) {
							mime = MediaType.Video;
						} else if (string.Equals(category, ResourceStrings.Get(9864))) {
							mime = MediaType.Image;
						} else if (string.Equals(category, ResourceStrings.Get(9875))) {
							mime = MediaType.VCard;
						} else if (string.Equals(category, ResourceStrings.Get(9886))) {
							mime = MediaType.Application;
						} else if (string.Equals(category, ResourceStrings.Get(9909))) {
							if (string.Equals(mimeType, ResourceStrings.Get(9918))) {
								mime = MediaType.Text;
							} else if (string.Equals(mimeType, ResourceStrings.Get(9939))) {
								mime = MediaType.VCard;
							} else {
								mime = MediaType.MediaText;
							}
						} else {
							mime = MediaType.Unknown;
						}
					}
				}
			}

			return mime;
		}

		/// <summary>
		/// Gets the string representing the media type.
		/// </summary>
		/// <param name="mediaType">The media type.</param>
		/// <returns>The MIME type for the media type, or an empty string.</returns>
		public static string GetName(MediaType mediaType) {
			switch (mediaType) {
				case MediaType.Audio: return ResourceStrings.Get(9960);
				case MediaType.Image: return ResourceStrings.Get(9979);
				case MediaType.Video: return ResourceStrings.Get(10000);
				case MediaType.Application: return ResourceStrings.Get(10019);
				case MediaType.Text: return ResourceStrings.Get(9918);
				case MediaType.Playlist: return ResourceStrings.Get(10056);
				case MediaType.AppInstaller: return ResourceStrings.Get(10097);
				default: return String.Empty;
			}
		}

		/// <summary>
		/// Returns the MediaType for the specified file extension.
		/// </summary>
		/// <param name="extention">A file extension.</param>
		/// <returns>The corresponding MediaType.</returns>
		public static MediaType GetByExtension(string extention) {
			MediaType mime = GetMapped(extention);

			if (mime == MediaType.Unknown) {
				string mimeType = MetaMime.GetMimeType(extention);
				mime = GetMimeMedia(mimeType);
			}

			return mime;
		}

		private static MediaType GetMapped(string extention) {
			MediaType mime = MediaType.Unknown;

			if (!string.IsNullOrEmpty(extention)) {
				string trimmedExt = extention.Trim();
				string ext = trimmedExt.TrimStart('.').ToLower();

				extMap.TryGetValue(ext, out mime);
			}

			return mime;
		}
	}
}
