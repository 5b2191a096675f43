using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// An asynchronous task.
    /// </summary>
    public interface IAsyncTask : IAsyncResult, ISyncTaskEvents, IDisposable
    {
        /// <summary>
        /// Cancels the task.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Whether the task was cancelled.
        /// </summary>
        bool IsCancelled { get; }

        /// <summary>
        /// Whether the task completed and succeeded.
        /// </summary>
        bool IsCompletedSuccessfully { get; }

        /// <summary>
        /// Whether the task completed and failed.
        /// </summary>
        bool IsFailed { get; }

        /// <summary>
        /// Waits for the task and gets its result.
        /// </summary>
        /// <param name="ms">Milliseconds to wait, -1 to wait without end.</param>
        /// <returns>The result, with the status Pending if the task has not completed.</returns>
        IAsyncTaskCompletedEventArgs WaitResult(int ms);
    }
}
