using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Time stamps of a file or directory.
    /// </summary>
    public interface IFileSystemInfoTime
    {
        /// <summary>
        /// Gets or sets the creation time.
        /// </summary>
        DateTime CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the time of the last write.
        /// </summary>
        DateTime LastWriteTime { get; set; }

        /// <summary>
        /// Gets or sets the time of the last access.
        /// </summary>
        DateTime LastAccessTime { get; set; }
    }
}
