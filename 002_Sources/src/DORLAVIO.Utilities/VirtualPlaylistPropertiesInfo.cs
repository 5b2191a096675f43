using ZALRELIN.Device;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Provides services around <see cref="IVirtualPlaylistProperties" /> objects.
	/// </summary>
	public static class VirtualPlaylistPropertiesInfo {

		/// <summary>
		/// Include a parameter-less SyncTracks operation.
		/// </summary>
		/// <param name="properties">A <see cref="IVirtualPlaylistProperties" /> object.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask SyncTracks(this IVirtualPlaylistProperties properties) {
			return properties.SyncTracks((SyncItemCompletedHandler)null, null);
		}
	}
}
