namespace ZALRELIN.Device
{
    /// <summary>
    /// Runs scheduled tasks from its queue.
    /// </summary>
    public interface IAsyncTaskScheduler
    {
        /// <summary>
        /// Adds a task to the queue.
        /// </summary>
        /// <returns>If the task was queued.</returns>
        bool Add(ISchedulableAsyncTask task);

        /// <summary>
        /// Removes a waiting task from the queue.
        /// </summary>
        /// <returns>If the task was removed.</returns>
        bool Remove(ISchedulableAsyncTask task);

        /// <summary>
        /// Adds a task to the queue and runs the queue.
        /// </summary>
        /// <returns>If a task was run.</returns>
        bool Run(ISchedulableAsyncTask task);

        /// <summary>
        /// Tells the scheduler that a task it started has completed.
        /// </summary>
        void TaskCompleted(ISchedulableAsyncTask task);
    }
}
