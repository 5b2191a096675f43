namespace ZALRELIN.Device
{
    /// <summary>
    /// A step of an asynchronous task.
    /// </summary>
    public interface IAsyncTaskStepEventArgs
    {
        /// <summary>
        /// Whether the task is to be cancelled.
        /// </summary>
        bool Cancel { get; }
    }
}
