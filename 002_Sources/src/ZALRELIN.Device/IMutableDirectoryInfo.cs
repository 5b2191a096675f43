using System.IO;

namespace ZALRELIN.Device
{
    public interface IMutableDirectoryInfo :
        IDirectoryInfo,
        IFileSystemInfo,
        IFileSystemInfoExists,
        IFileSystemInfoName,
        IFileSystemInfoTime,
        IDirectoryInfoCreation,
        IDirectoryInfoDeletion,
        IFileSystemInfoDeletion,
        IMutableFileSystemInfo,
        IDirectoryInfoMakeLink
    {
        #region 枚举
        /// <summary>
        /// Returns a directory.
        /// </summary>
        /// <param name="directoryName">Directory name.</param>
        new IMutableDirectoryInfo GetDirectory(string directoryName);
        /// <summary>
        /// Returns a file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        new IMutableFileInfo GetFile(string fileName);
        #endregion
    }
}
