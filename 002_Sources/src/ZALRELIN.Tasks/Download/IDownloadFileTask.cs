using System;
using System.Runtime.InteropServices;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// A file download task.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("5E676E08-F5B0-4C6A-96CA-14C547F7AF49")]
    public interface IDownloadFileTask : ISchedulableAsyncTask
    {
        /// <summary>
        /// Source address.
        /// </summary>
        string SourceUrl { get; }

        /// <summary>
        /// Destination file.
        /// </summary>
        string DestFileName { get; }

        /// <summary>
        /// Total length in bytes.
        /// </summary>
        long TotalLength { get; }

        /// <summary>
        /// Downloaded length in bytes.
        /// </summary>
        long DownloadedLength { get; }

        /// <summary>
        /// Download speed.
        /// </summary>
        double Speed { get; }

        /// <summary>
        /// Elapsed time.
        /// </summary>
        TimeSpan ElapsedTime { get; }

        /// <summary>
        /// Remaining time.
        /// </summary>
        TimeSpan RemainingTime { get; }
    }
}
