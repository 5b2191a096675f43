using System;
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Device;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Provides services around <see cref="IVirtualFileSystem" /> objects.
	/// </summary>
	public static class VirtualFileSystemInfo {
		private static readonly object syncRoot = new object();
		private static Dictionary<IVirtualFileSystem, XPK> mgr = new Dictionary<IVirtualFileSystem, XPK>();

		/// <summary>
		/// Starts an asynchronous task to synchronize the file system.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		/// <returns>A new <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask Sync(this IVirtualFileSystem fileSystem) {
			return Sync(fileSystem, SyncForce.Force, null, null);
		}

		/// <summary>
		/// Static method to return the current or a new SyncTask.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		/// <param name="force">
		/// If not forced and there is an incomplete current SyncTask, it will be reused rather
		/// than starting a new one.  If forced, a new SyncTask will be started
		/// </param>
		/// <returns>A new <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask Sync(this IVirtualFileSystem fileSystem, SyncForce force) {
			return Sync(fileSystem, force, null, null);
		}

		/// <summary>
		/// Static method to return the current or a new SyncTask.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		/// <param name="force">
		/// If not forced and there is an incomplete current SyncTask, it will be reused rather
		/// than starting a new one.  If forced, a new SyncTask will be started
		/// </param>
		/// <param name="handler">A SyncCompletedHandler to call when the task completes.</param>
		/// <param name="userState">User-defined data.</param>
		/// <returns>The current or a new <see cref="ISyncTask" /> object.</returns>
		public static ISyncTask Sync(this IVirtualFileSystem fileSystem, SyncForce force, SyncCompletedHandler handler, object userState) {
			ISyncTask syncTask = null;

			if (fileSystem == null) {
				return syncTask;
			}

			syncTask = force == SyncForce.Force ? null : TryAddCallback(fileSystem, handler, userState);

			if (syncTask == null) {
				// If the file system is not synchronized, a new synchronization is needed.
				if (fileSystem.SyncState != SyncState.Ok) {
					return GetNewSyncTask(fileSystem, handler, userState);
				}

				// The file system is synchronized and we are not forcing a new one,
				// so create a new SyncResultTask
				if (force == SyncForce.DoNotForce) {
					SyncResultTask resultTask = new SyncResultTask(true, handler, userState);
					syncTask = resultTask;

					resultTask.Start();
				} else {
					syncTask = GetNewSyncTask(fileSystem, handler, userState);
				}
			}

			return syncTask;
		}

		/// <summary>
		/// Gets a new task to synchronize the target file system and add it to an internal collection.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		/// <param name="handler">A <see cref="SyncCompletedHandler" /> to call when the task completes.</param>
		/// <param name="userState">User-defined data.</param>
		/// <returns>A new <see cref="ISyncTask" /> object.</returns>
		private static ISyncTask GetNewSyncTask(IVirtualFileSystem fileSystem, SyncCompletedHandler handler, object userState) {
			XPK info = new XPK(fileSystem);

			object syncRoot = VirtualFileSystemInfo.syncRoot;
			Monitor.Enter(syncRoot);
			try {
				mgr[fileSystem] = info;
			} finally {
				Monitor.Exit(syncRoot);
			}

			return info.BeginSync(handler, userState);
		}

		/// <summary>
		/// try to add the callback to the existing object if there is one.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		/// <param name="handler">A <see cref="SyncCompletedHandler" /> to call when the task completes.</param>
		/// <param name="userState">User-defined data.</param>
		/// <returns>The current <see cref="ISyncTask" /> object, or null if there is none.</returns>
		private static ISyncTask TryAddCallback(IVirtualFileSystem fileSystem, SyncCompletedHandler handler, object userState) {
			object syncRoot = VirtualFileSystemInfo.syncRoot;

			Monitor.Enter(syncRoot);
			try {
				XPK info;
				if (mgr.TryGetValue(fileSystem, out info)) {
					info.AddCallback(handler, userState);
					return info.SyncTask;
				}
			} finally {
				Monitor.Exit(syncRoot);
			}

			return null;
		}

		/// <summary>
		/// Removed the <see cref="IVirtualFileSystem" /> object from the collection.
		/// </summary>
		/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
		private static void RemoveInfo(IVirtualFileSystem fileSystem) {
			object syncRoot = VirtualFileSystemInfo.syncRoot;

			Monitor.Enter(syncRoot);
			try {
				mgr.Remove(fileSystem);
			} finally {
				Monitor.Exit(syncRoot);
			}
		}

		/// <summary>
		/// This type describes the state of a <see cref="IVirtualFileSystem" /> object at the time of synchronization.
		/// </summary>
		private class XPK {
			private IVirtualFileSystem fileSys;
			public ISyncTask SyncTask;
			private List<WPK> cbList;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="fileSystem">A <see cref="IVirtualFileSystem" /> object.</param>
			public XPK(IVirtualFileSystem fileSystem) {
				fileSys = fileSystem;
			}

			/// <summary>
			/// Starts the synchronization of the file system.
			/// </summary>
			/// <param name="finalHandler">A <see cref="SyncCompletedHandler" /> to call when the task completes.</param>
			/// <param name="userState">User-defined data.</param>
			/// <returns>The started <see cref="ISyncTask" /> object.</returns>
			public ISyncTask BeginSync(SyncCompletedHandler finalHandler, object userState) {
				SyncTask = fileSys.Sync((SyncCompletedHandler)Delegate.Combine(new SyncCompletedHandler(OnSyncCompleted), finalHandler), userState);
				return SyncTask;
			}

			/// <summary>
			/// Adds a callback routine when the current synchronisation has completed.
			/// </summary>
			/// <param name="userCallback">A <see cref="SyncCompletedHandler" /> to call when the task completes.</param>
			/// <param name="userState">User-defined data.</param>
			public void AddCallback(SyncCompletedHandler userCallback, object userState) {
				if (userCallback != null) {
					object syncRoot = VirtualFileSystemInfo.syncRoot;

					Monitor.Enter(syncRoot);
					try {
						if (cbList == null) {
							cbList = new List<WPK>();
						}
						cbList.Add(new WPK(userCallback, userState));
					} finally {
						Monitor.Exit(syncRoot);
					}
				}
			}

			/// <summary>
			/// Removes the file system from the collection and calls the added callbacks.
			/// </summary>
			/// <param name="sender">The sender of the event.</param>
			/// <param name="e">The event data.</param>
			private void OnSyncCompleted(object sender, SyncCompletedEventArgs e) {
				List<WPK> list;

				object syncRoot = VirtualFileSystemInfo.syncRoot;

				Monitor.Enter(syncRoot);
				try {
					// remove ourselves from the list
					RemoveInfo(fileSys);
					list = cbList;
				} finally {
					Monitor.Exit(syncRoot);
				}

				if (list != null) {

					foreach (WPK cb in list) {
						if ((cb != null) && (cb.Handler != null)) {
							cb.Handler(sender, new SyncCompletedEventArgs(e.Task, cb.UserState, e.Tag, e.Result, e.Status, e.ErrorCode, e.ErrorText, e.Error));
						}
					}
				}
			}

			/// <summary>
			/// Define a type to hold a <see cref="SyncCompletedHandler" /> call and a user state object.
			/// </summary>
			private class WPK {
				/// <summary>
				/// The <see cref="SyncCompletedHandler" /> delegate.
				/// </summary>
				public SyncCompletedHandler Handler;
				/// <summary>
				/// A user defined instance.
				/// </summary>
				public object UserState;

				/// <summary>
				/// Constructor.
				/// </summary>
				/// <param name="handler">A <see cref="SyncCompletedHandler" /> to call.</param>
				/// <param name="userState">A user defined instance.</param>
				public WPK(SyncCompletedHandler handler, object userState) {
					Handler = handler;
					UserState = userState;
				}
			}
		}
	}
}
