using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The result of a completed asynchronous task.
    /// </summary>
    public interface IAsyncTaskCompletedEventArgs
    {
        /// <summary>
        /// The completed status.
        /// </summary>
        Syromex.Library.AsyncTaskStatus Status { get; }

        /// <summary>
        /// Whether the task was cancelled.
        /// </summary>
        bool Cancelled { get; }

        /// <summary>
        /// The result value.
        /// </summary>
        object Result { get; }

        /// <summary>
        /// The error code.
        /// </summary>
        int ErrorCode { get; }

        /// <summary>
        /// The error text.
        /// </summary>
        string ErrorText { get; }

        /// <summary>
        /// The error.
        /// </summary>
        Exception Error { get; }
    }
}
