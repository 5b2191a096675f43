namespace ZALRELIN.Device
{
    /// <summary>
    /// A scheduler that runs several tasks at the same time.
    /// </summary>
    public interface IParallelAsyncTaskScheduler : IAsyncTaskScheduler
    {
        /// <summary>
        /// Maximum number of tasks running at the same time.
        /// </summary>
        int MaxParallelTaskCount { get; set; }
    }
}
