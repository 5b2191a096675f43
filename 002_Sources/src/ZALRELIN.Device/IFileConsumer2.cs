using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A file that can be written and opened with mode, access and share.
    /// </summary>
    public interface IFileConsumer2 : IFileConsumer
    {
        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="mode">File mode.</param>
        /// <param name="access">File access.</param>
        /// <param name="share">File share.</param>
        Stream Open(FileMode mode, FileAccess access, FileShare share);
    }
}
