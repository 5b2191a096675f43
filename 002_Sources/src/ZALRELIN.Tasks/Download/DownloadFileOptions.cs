using System;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Download options.
    /// </summary>
    [Flags]
    public enum DownloadFileOptions
    {
        /// <summary>
        /// Default options.
        /// </summary>
        Default = Resume | DelayStartPartial,
        /// <summary>
        /// Resume a partial download.
        /// </summary>
        Resume = 0x01,
        /// <summary>
        /// Ignore the file name given by the server.
        /// </summary>
        NoUseDispostionFileName = 0x02,
        /// <summary>
        /// Delay starting partial downloads.
        /// </summary>
        DelayStartPartial = 0x04,
        /// <summary>
        /// Buffer writes to disk.
        /// </summary>
        BufferedWrite = 0x08,
    }
}
