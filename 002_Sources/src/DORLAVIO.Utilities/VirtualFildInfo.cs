using ZALRELIN.Device;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Provides services around <see cref="IVirtualFileProperties" /> objects.
	/// </summary>
	public static class VirtualFildInfo {
		/// <summary>
		/// Include a SyncPlaylists operation without a sync version.
		/// </summary>
		/// <param name="properties">A <see cref="IVirtualFileProperties" /> object.</param>
		/// <param name="handler">A <see cref="SyncCompletedHandler" /> to call when the task completes.</param>
		/// <param name="userState">User-defined data.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask SyncPlaylists(this IVirtualFileProperties properties, SyncCompletedHandler handler, object userState) {
			return properties.SyncPlaylists(-1, handler, userState);
		}

		/// <summary>
		/// Include a parameter-less SyncPlaylists operation.
		/// </summary>
		/// <param name="properties">A <see cref="IVirtualFileProperties" /> object.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask SyncPlaylists(this IVirtualFileProperties properties) {
			return properties.SyncPlaylists(-1, null, null);
		}

		/// <summary>
		/// Include a SyncPlaylists operation without a callback.
		/// </summary>
		/// <param name="properties">A <see cref="IVirtualFileProperties" /> object.</param>
		/// <param name="syncVersion">The sync version.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask SyncPlaylists(this IVirtualFileProperties properties, int syncVersion) {
			return properties.SyncPlaylists(syncVersion, null, null);
		}
	}
}
