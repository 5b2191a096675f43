namespace ZALRELIN.Device
{
    /// <summary>
    /// Defines members of an object that supports asynchronous load operations.
    /// </summary>
    public interface IMobileReadSync
    {
        /// <summary>
        ///  Read data from service provider, new data will replace old data in the current sync data object.
        ///  从业务层中获得新的数据， 新数据将代替数据。
        /// </summary>
        /// <param name="completed">Event when the load operation completes.</param>
        /// <param name="userState">An object that uniquely identifies the asynchronous load operation.</param>
        IAsyncTask Load(SyncCompletedHandler completed, object userState);

        /// <summary>
        /// Get the current sync state. One of the SyncState values. Default value is NONE.
        /// </summary>
        SyncState SyncState { get; }

        /// <summary>
        /// Get the DataAccessLib version.
        /// </summary>
        int SyncVersion
        {
            get;
        }

        /// <summary>
        /// Indicates whether the current object is assigned the data from service provider.
        /// </summary>
        MobileSyncSupports SyncSupports { get; }
    }

    /// <summary>
    /// Defines members of an object that supports asynchronous load operations.
    /// </summary>
    public interface IMobileReadSyncEx : IMobileReadSync
    {
        /// <summary>
        /// Loads the sync data from the underly of device driver, overwrite current data.
        /// </summary>
        /// <param name="taskState">ExcpectTaskState provides additional task command.when run this keyType</param>
        /// <param name="loadKind">The loading kind</param>
        /// <param name="currVersion">current version</param>
        /// <param name="completed">event witch the data been loaded</param>
        /// <param name="userState">Loading state description</param>
        /// <returns>A Task to load data obtain from drivers</returns>
        IAsyncTask Load(ExpectTaskState taskState, SyncLoadKind loadKind, int currVersion, SyncCompletedHandler completed, object userState);
    }
}
