namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// System download services
    /// </summary>
    public interface IDownloadServices
    {
        /// <summary>
        /// get the download file tasks, can be added into the collection
        /// </summary>
        IDownloadFileTaskCollection Tasks { get; }

        /// <summary>
        /// maximum parallel task count
        /// </summary>
        int MaxParallelTaskCount { get; set; }

        /// <summary>
        /// An event occurs if a task is added into tasks
        /// </summary>
        event DownloadFileTaskEventHandler TaskAdded;

        /// <summary>
        /// An event occurs if a task is removed into tasks
        /// </summary>
        event DownloadFileTaskEventHandler TaskRemoved;
    }
}
