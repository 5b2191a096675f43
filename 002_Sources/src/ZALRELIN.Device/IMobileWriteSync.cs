namespace ZALRELIN.Device
{
    /// <summary>
    /// Defines members of an object that supports asynchronous save operations.
    /// </summary>
    public interface IMobileWriteSync
    {
        /// <summary>
        /// 保存当前同步数据。
        /// </summary>
        /// <param name="completed">Event when the save operation completes.</param>
        /// <param name="userState">An object that uniquely identifies the asynchronous save operation.</param>
        IAsyncTask Save(SyncCompletedHandler completed, object userState);
    }

    /// <summary>
    /// Defines members of an object that supports asynchronous list save operations.
    /// </summary>
    public interface IMobileListSync : IMobileSync
    {
        /// <summary>
        /// 保存当前同步数据。
        /// </summary>
        /// <param name="allCompleted">Event when the async save operation for the whole list completes.</param>
        /// <param name="itemCompleted">Event when the async save operation for each item  completes.</param>
        /// <param name="userState">An object that uniquely identifies the asynchronous save operation.</param>
        IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState);
    }

    /// <summary>
    /// Defines members of an object that supports asynchronous item save operations.
    /// </summary>
    public interface IMobileItemSync
    {
        /// <summary>
        /// Save item asynchronously.
        /// </summary>
        /// <param name="completed">handle item Save completed operation</param>
        /// <param name="userState">A object that uniquely identifies the asynchronous save operation.</param>
        IAsyncTask Save(SyncItemCompletedHandler completed, object userState);
    }
}
