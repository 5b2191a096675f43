using System.ComponentModel;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Provides utility routines for any <see cref="System.IO.Stream" /> type.
	/// </summary>
	public static class Stream {
		/// <summary>
		/// Determines the file system type of a stream.
		/// </summary>
		/// <param name="stream">The stream to examine.</param>
		/// <returns>The <see cref="VirtualFileSystemType" /> of the stream.</returns>
		public static VirtualFileSystemType GetFileInfo(this System.IO.Stream stream) {
			if (stream != null) {
				if ((ZipInfo.GetFileInfo(stream) != null) || (ShoutCastInfo.GetFileInfo(stream) != null) || (VixFsInfo.GetFileInfo(stream) != null)) {
					return VirtualFileSystemType.V_UsbMass;
				} else {
					MetaShareFileSystem fs = MetaShareInfo.GetFileInfo(stream);

					if (fs != null) {
						return fs.FileSystemType;
					}
				}
			}

			return VirtualFileSystemType.V_Unknown;
		}

		/// <summary>
		/// Subscribe a <see cref="System.ComponentModel.ProgressChangedEventHandler"/> to the file system of the stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="handler">The handler to add.</param>
		public static void AddFileCompleted(this System.IO.Stream stream, ProgressChangedEventHandler handler) {
			if (stream != null) {
				MetaShareFileSystem fs = MetaShareInfo.GetFileInfo(stream);
				if (fs != null) {
					fs.ProgressChanged += handler;
				}
			}
		}

		/// <summary>
		/// Unsubscribe a <see cref="System.ComponentModel.ProgressChangedEventHandler"/> from the file system of the stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="handler">The handler to remove.</param>
		public static void RemoveFileCompleted(this System.IO.Stream stream, ProgressChangedEventHandler handler) {
			if (stream != null) {
				MetaShareFileSystem fs = MetaShareInfo.GetFileInfo(stream);
				if (fs != null) {
					fs.ProgressChanged -= handler;
				}
			}

		}
	}
}
