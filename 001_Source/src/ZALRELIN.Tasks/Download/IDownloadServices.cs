using System;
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

    /// <summary>
    /// Download file task event args
    /// </summary>
    public class DownloadFileTaskEventArgs : EventArgs, IDownloadFileTaskEventArgs
    {
        private IDownloadFileTask task;

        public DownloadFileTaskEventArgs(IDownloadFileTask task)
        {
            this.task = task;
        }

        /// <summary>
        /// get the task firing the event
        /// </summary>
        public IDownloadFileTask Task
        {
            get { return task; }
        }
    }
}
