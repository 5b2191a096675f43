namespace ZALRELIN.Device
{
    /// <summary>
    /// Defines members of an object that supports asynchronous transaction save operations.
    /// </summary>
    public interface IMobileTransaction
    {
        /// <summary>
        /// Begin a save transaction operation, after BeginSaveTransaction, the service 
        /// provider will not execute the operation immediately.
        /// </summary>
        bool BeginTransaction();

        /// <summary>
        /// Rollback a save transaction operation.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Commit a save transaction operation.
        /// </summary>
        /// <param name="batchCount">In some channels, one batch has only one command</param>
        /// <param name="completed">Event when the save operation completes.</param>
        /// <param name="userState">An object that uniquely identifies the asynchronous save operation.</param>
        IAsyncTask Commit(int batchCount, SyncCompletedHandler completed, object userState);

        /// <summary>
        /// Indicate whether it is in a transaction.
        /// </summary>
        bool InTransaction { get; }

        /// <summary>
        /// Indicate max batch count .
        /// </summary>
        int BatchCount
        {
            get;
        }
    }
}
