using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A file that can be written.
    /// </summary>
    public interface IFileConsumer : IFileSystemInfoExists, IFileSystemInfoName, IFileSystemInfoDeletion
    {
        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <param name="options">File options.</param>
        Stream Create(FileOptions options);

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="access">Stream access.</param>
        /// <param name="options">File options.</param>
        Stream Open(FileStreamAccess access, FileOptions options);
    }
}
