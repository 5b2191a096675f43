using ZALRELIN.Device;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Provides services around <see cref="IVirtualFileSystemProperties" /> objects.
	/// </summary>
	public static class VirtualFileSystemPropertiestInfo {
		/// <summary>
		/// Include a parameter-less SyncFiles operation.
		/// </summary>
		/// <param name="properties">A <see cref="IVirtualFileSystemProperties" /> object.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask SyncFiles(this IVirtualFileSystemProperties properties) {
			return properties.SyncFiles(null, null);
		}
	}
}
