namespace ZALRELIN.Device
{
    /// <summary>
    /// Events of an asynchronous task.
    /// </summary>
    public interface IAsyncTaskEvents
    {
        /// <summary>
        /// Occurs when the task completed.
        /// </summary>
        event IAsyncTaskCompletedEventHandler AsyncCompleted;
    }
}
