namespace ZALRELIN.Device
{
    public interface IMutableFileSystemInfo : IFileSystemInfo, IFileSystemInfoExists, IFileSystemInfoName, IFileSystemInfoTime, IFileSystemInfoDeletion
    {
        /// <summary>
        /// Gets the parent directory of a specified subdirectory.
        /// </summary>
        IMutableDirectoryInfo Parent { get; }
    }
}
