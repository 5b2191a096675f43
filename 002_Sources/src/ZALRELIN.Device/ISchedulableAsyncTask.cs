using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// An asynchronous task that can be run by a scheduler.
    /// </summary>
    public interface ISchedulableAsyncTask : IAsyncTask, IAsyncResult, IAsyncTaskEvents, ISyncTaskEvents, IDisposable
    {
        /// <summary>
        /// The scheduler the task belongs to.
        /// </summary>
        IAsyncTaskScheduler Scheduler { get; }

        /// <summary>
        /// Adds the task to a scheduler.
        /// </summary>
        /// <param name="scheduler">The scheduler.</param>
        bool AddToSchedule(IAsyncTaskScheduler scheduler);

        /// <summary>
        /// Starts the task from a scheduler.
        /// </summary>
        /// <param name="scheduler">The scheduler.</param>
        /// <param name="synchronous">Whether to run synchronously.</param>
        bool StartByScheduler(IAsyncTaskScheduler scheduler, bool synchronous);

        /// <summary>
        /// Raised when the task starts executing.
        /// </summary>
        event EventHandler Executing;
    }
}
