using System;
using System.Runtime.InteropServices;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// File downloading task
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("5E676E08-F5B0-4C6A-96CA-14C547F7AF49")]
    public interface IDownloadFileTask:ISchedulableAsyncTask
    {
        /// <summary>
        /// get source url
        /// </summary>
        string SourceUrl { get;}
        /// <summary>
        /// get local storage file name
        /// </summary>
        string DestFileName { get;}
        /// <summary>
        /// get total file length
        /// </summary>
        long TotalLength { get;}
        /// <summary>
        /// get downloaded file length
        /// </summary>
        long DownloadedLength { get;}
        /// <summary>
        /// get download speed
        /// </summary>
        double Speed { get; }
        /// <summary>
        /// get elapsed time
        /// </summary>
        TimeSpan ElapsedTime { get;}
        /// <summary>
        /// get remaining time
        /// </summary>
        TimeSpan RemainingTime { get;}
    }

}
