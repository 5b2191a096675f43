using System;
using System.Collections.Generic;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// the exist file behavior
    /// </summary>
    public enum DownloadFileExistBehavior
    {
        /// <summary>
        /// Skip if exist
        /// </summary>
        ExistSkip,
        /// <summary>
        /// Skip if exist file and the file size matches resume data
        /// </summary>
        SizeMatchSkip,
        /// <summary>
        /// Skip if exist file and the file size and time matches resume data
        /// </summary>
        TimeSizeMatchSkip,
        /// <summary>
        /// Replace if already exist
        /// </summary>
        Replace,
        /// <summary>
        /// add suffix "-x"(x is integer) to rename the file
        /// </summary>
        Rename
    }

    /// <summary>
    /// download file options
    /// </summary>
    [Flags]
    public enum DownloadFileOptions
    {
        /// <summary>
        /// Default option = Resume|DelayStartPartial|BufferedWrite
        /// </summary>
        Default = DownloadFileOptions.Resume | DownloadFileOptions.DelayStartPartial | DownloadFileOptions.BufferedWrite,
        /// <summary>
        /// Resume download
        /// </summary>
        Resume = 1,
        /// <summary>
        /// Do not use web server suggest file name
        /// </summary>
        NoUseDispostionFileName = 1 << 1,
        /// <summary>
        /// If true, add to task collection and start later, otherwise start immediately
        /// </summary>
        DelayStartPartial = 1 << 2,
        /// <summary>
        /// Use buffered write to file
        /// </summary>
        BufferedWrite = 1 << 3
    }

    /// <summary>
    /// collection of download file tasks 
    /// </summary>
    public interface IDownloadFileTaskCollection: System.Collections.ICollection
    {
        /// <summary>
        /// add a download file task into queue
        /// </summary>
        /// <param name="folder">temp working folder</param>
        /// <param name="fileName">result file name</param>
        /// <param name="sourceUrl">source download url</param>
        /// <param name="pageUrl">the original web site page url</param>
        /// <param name="existBehavior">file exist behavior</param>
        /// <param name="userState">user state object</param>
        /// <returns>the added task</returns>
        IDownloadFileTask Add(string folder, string fileName, string sourceUrl, string pageUrl, DownloadFileExistBehavior existBehavior, object userState);
        /// <summary>
        /// remove a download file task from queue, but still executing
        /// </summary>
        /// <param name="task">task object</param>
        void Remove(IDownloadFileTask task);
        /// <summary>
        /// clear the queue
        /// </summary>
        void Clear();
        /// <summary>
        /// get task by index
        /// </summary>
        IDownloadFileTask this[int index] { get;}
    }
}
