namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Download service.
    /// </summary>
    public interface IDownloadServices
    {
        /// <summary>
        /// The download tasks.
        /// </summary>
        IDownloadFileTaskCollection Tasks { get; }

        /// <summary>
        /// Maximum number of downloads at the same time.
        /// </summary>
        int MaxParallelTaskCount { get; set; }

        /// <summary>
        /// Raised when a task is added.
        /// </summary>
        event DownloadFileTaskEventHandler TaskAdded;

        /// <summary>
        /// Raised when a task is removed.
        /// </summary>
        event DownloadFileTaskEventHandler TaskRemoved;
    }
}
