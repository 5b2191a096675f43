using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A task that fit scheduler pattern
    /// </summary>
    public interface ISchedulableAsyncTask: IAsyncTask, IAsyncTaskEvents
    {
        /// <summary>
        /// Get the scheduler of the task
        /// </summary>
        IAsyncTaskScheduler Scheduler { get; }
        /// <summary>
        /// Add to a scheduler
        /// </summary>
        /// <param name="scheduler">the scheduler</param>
        /// <returns>if the task is added</returns>
        bool AddToSchedule(IAsyncTaskScheduler scheduler);
        /// <summary>
        /// Start the task by the scheduler
        /// </summary>
        /// <param name="scheduler">the scheduler</param>
        /// <param name="synchronous">if code be executed synchronous</param>
        /// <returns>if the task is started</returns>
        bool StartByScheduler(IAsyncTaskScheduler scheduler, bool synchronous);
        /// <summary>
        /// An event occurs when the task code is going to start
        /// </summary>
        event EventHandler Executing;
    }
}
