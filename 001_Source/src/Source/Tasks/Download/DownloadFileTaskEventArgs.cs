using System.Runtime.InteropServices;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// work with DownloadFileTask event
    /// </summary>
    [ComVisible(false)]
    public delegate void DownloadFileTaskEventHandler(object sender, IDownloadFileTaskEventArgs e );

    /// <summary>
    /// Download file task event args
    /// </summary>
    public interface IDownloadFileTaskEventArgs
    {
        /// <summary>
        /// get the task firing the event
        /// </summary>
        IDownloadFileTask Task { get; }
    }
}
