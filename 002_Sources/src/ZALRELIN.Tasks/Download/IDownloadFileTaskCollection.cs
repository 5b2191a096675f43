using System.Collections;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Collection of download tasks.
    /// </summary>
    public interface IDownloadFileTaskCollection : ICollection
    {
        /// <summary>
        /// Adds a download task.
        /// </summary>
        /// <param name="folder">Target folder.</param>
        /// <param name="fileName">Target file name.</param>
        /// <param name="sourceUrl">Source address.</param>
        /// <param name="pageUrl">Referring page.</param>
        /// <param name="existBehavior">What to do when the file exists.</param>
        /// <param name="userState">User state.</param>
        /// <param name="timeOut">Time-out.</param>
        IDownloadFileTask Add(string folder, string fileName, string sourceUrl, string pageUrl, DownloadFileExistBehavior existBehavior, object userState, int timeOut);

        /// <summary>
        /// Removes a download task.
        /// </summary>
        /// <param name="task">The task.</param>
        void Remove(IDownloadFileTask task);

        /// <summary>
        /// Removes all tasks.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the task at an index.
        /// </summary>
        /// <param name="index">Index.</param>
        IDownloadFileTask this[int index] { get; }
    }
}
