using System;
using System.Diagnostics;
using System.Threading;
using ZALRELIN.Device;

namespace DORLAVIO.Utilities
{
	/// <summary>
	/// The base class for all virtual file systems of a media playing device.
	/// </summary>
	/// <remarks>
	/// Descendants start the actual synchronization; this class keeps track of the
	/// synchronization state, version and busy level.
	/// </remarks>
	public abstract class VirtualFileSystem : IVirtualFileSystem, IVirtualFileSystemAccess {
		private MetaSync syncMethod;

		protected abstract ISyncTask OnSync(StartMode startMode, SyncForce force, SyncCompletedHandler handler, object userState);

		/// <summary>
		/// Default constructor.
		/// </summary>
		public VirtualFileSystem() {
			this.syncMethod = new MetaSync(new SyncDelegate(OnSync));
		}

		/// <summary>
		/// Re-synchronize the file system and provide notification upon SyncComplete.
		/// </summary>
		/// <param name="startMode">Whether the task is started immediately.</param>
		/// <param name="force">
		/// If not forced and the file system is synchronized at the given version,
		/// no new synchronization is started.
		/// </param>
		/// <param name="currentSyncVersion">
		/// The sync version known by the caller; a negative value forces a resynch
		/// </param>
		/// <param name="callback">
		/// It is a delegate that is called when the synchronization completes.
		/// </param>
		/// <param name="userState">
		/// It is a User argument to the callback routine.
		/// </param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public ISyncTask Sync(StartMode startMode, SyncForce force, int currentSyncVersion, SyncCompletedHandler callback, object userState) {
			return this.syncMethod.Sync(startMode, force, currentSyncVersion, callback, userState);
		}

		/// <summary>
		/// Starts a new synchronization of the file system immediately.
		/// </summary>
		/// <param name="callback">A delegate that is called when the synchronization completes.</param>
		/// <param name="userState">A User argument to the callback routine.</param>
		/// <returns>A <see cref="ISyncTask" /> object.</returns>
		public ISyncTask Sync(SyncCompletedHandler callback, object userState) {
			return this.Sync(StartMode.Immediate, SyncForce.Force, SyncVersion, callback, userState);
		}

		protected void OnSyncCompleted(object sender, AsyncTaskCompletedEventArgs e) {
			object syncRoot = this.syncMethod.SyncRoot;

			Monitor.Enter(syncRoot);
			try {
				if (e.Status == AsyncTaskStatus.Success) {
					// change the state and increment the sync count upon success.
					this.SyncState = SyncState.Ok;
					this.SyncVersion = this.SyncVersion + 1;
				} else {
					this.SyncState = SyncState.Failed;
				}
			} finally {
				Monitor.Exit(syncRoot);
			}
		}

		//===========
		//Properties
		//===========

		/// <summary>
		/// The current synchronization state of the entire object.
		/// </summary>
		public SyncState SyncState {
			get { return this.syncMethod.State; }

			set { this.syncMethod.State = value; }
		}

		/// <summary>
		/// The current synchronization (global increment count) of the entire object.
		/// </summary>
		public int SyncVersion {
			get { return this.syncMethod.Version; }

			set { this.syncMethod.Version = value; }
		}
		
		public BusyLevel SyncBusyLevel {
			get { return this.syncMethod.BusyLevel; }
			set { this.syncMethod.BusyLevel = value; }
		}
	}

	/// <summary>
	/// Keeps the synchronization state of an object and starts or reuses its sync tasks.
	/// </summary>
	public sealed class MetaSync {
		private SyncState state;
		private int version;
		private BusyLevel busyLevel;
		private ISyncTask currentTask;
		private SyncDelegate syncHandler;
		private readonly object syncRoot = new object();

		public MetaSync(SyncDelegate handler) {
			this.busyLevel = BusyLevel.Normal;
			this.syncHandler = handler;
		}

		public MetaSync(BusyLevel level, SyncDelegate handler) {
			this.busyLevel = level;
			this.syncHandler = handler;
		}

		/// <summary>
		/// Returns a completed task if already synchronized, the running task if busy, or starts a new one.
		/// </summary>
		public ISyncTask Sync(StartMode startMode, SyncForce force, int syncVersion, SyncCompletedHandler handler, object userState) {
			Trace.Assert(syncHandler != null, ResourceStrings.Get(9813));

			Monitor.Enter(syncRoot);
			try {
				if (force == SyncForce.DoNotForce || force == SyncForce.IfOutdated) {
					if (state == SyncState.Ok) {
						if (syncVersion >= 0 && syncVersion == version) {
							SyncResultTask resultTask = new SyncResultTask(true, handler, userState);
							if (startMode == StartMode.Immediate) {
								resultTask.Start();
							}
							return resultTask;
						}
					}
				}

				if (state == SyncState.Busy && currentTask != null) {
					VirtualTask waitTask = VirtualTask.Wrap<ISyncTask>(string.Empty, new TaskFunc<ISyncTask>(WaitForTask), currentTask, handler, userState);
					waitTask.Start();
					return waitTask;
				}

				ISyncTask task = syncHandler(startMode, force, handler, userState);
				if (task != null) {
					((INotifySyncCompleted)task).SyncCompleted += new SyncCompletedHandler(OnTaskCompleted);
					if (startMode == StartMode.Immediate && task.State == TaskState.Created || task.State == TaskState.WaitingToRun) {
						IStartableTask startable = task as IStartableTask;
						if (startable != null) {
							startable.Start();
						}
					}
					currentTask = task;
					state = SyncState.Busy;
				}
				return task;
			} finally {
				Monitor.Exit(syncRoot);
			}
		}

		private void OnTaskCompleted(object sender, SyncCompletedEventArgs e) {
			currentTask = null;
		}

		private bool WaitForTask(VirtualTask task, ISyncTask syncTask) {
			return syncTask.Wait();
		}

		public SyncDelegate SyncHandler {
			get { return syncHandler; }
			set { syncHandler = value; }
		}

		public SyncState State {
			get { return state; }
			set {
				Monitor.Enter(syncRoot);
				try {
					state = value;
				} finally {
					Monitor.Exit(syncRoot);
				}
			}
		}

		public int Version {
			get { return version; }
			set {
				Monitor.Enter(syncRoot);
				try {
					version = value;
				} finally {
					Monitor.Exit(syncRoot);
				}
			}
		}

		public BusyLevel BusyLevel {
			get { return busyLevel; }
			set { busyLevel = value; }
		}

		public object SyncRoot {
			get { return syncRoot; }
		}
	}
}
