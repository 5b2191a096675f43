namespace ZALRELIN.Device
{
    /// <summary>
    /// A file.
    /// </summary>
    public interface IFileInfo : IFileSystemInfo, IFileSystemInfoLength, IFileProvider
    {
        /// <summary>
        /// Gets the MIME type of the file.
        /// </summary>
        string MimeType { get; }

        /// <summary>
        /// Gets whether the file is read-only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the directory of the file.
        /// </summary>
        IDirectoryInfo Directory { get; }
    }
}
