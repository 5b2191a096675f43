namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Download task event argument.
    /// </summary>
    public interface IDownloadFileTaskEventArgs
    {
        /// <summary>
        /// The task.
        /// </summary>
        IDownloadFileTask Task { get; }
    }
}
