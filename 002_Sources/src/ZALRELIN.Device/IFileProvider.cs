using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A file that can be read.
    /// </summary>
    public interface IFileProvider : IFileSystemInfoExists, IFileSystemInfoLength, IFileSystemInfoName
    {
        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        /// <param name="options">File options.</param>
        Stream OpenRead(FileOptions options);
    }
}
