using System.IO;

namespace ZALRELIN.Device
{
    public interface IFileSystemInfo : IFileSystemInfoExists, IFileSystemInfoName, IFileSystemInfoTime
    {
        /// <summary>
        /// Gets the full path of the directory or file.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the string representing the extension part of the file.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// Gets or sets the System.IO.FileAttributes of the current System.IO.FileSystemInfo.
        /// </summary>
        FileAttributes Attributes { get; set; }

        bool IsHosted { get; }

        /// <summary>
        /// 来自：{binfile, bsensor, blackberry, android, wp, Dummy, Normal}。
        /// </summary>
        FileSystemType FileType { get; }

        /// <summary>
        /// 路径服务。
        /// </summary>
        IPathService PathUtils { get; }

        /// <summary>
        /// Gets the parent directory of a specified subdirectory.
        /// </summary>
        IDirectoryInfo Parent { get; }

        /// <summary>
        /// Gets the Real path point to.
        /// </summary>
        string LinkTarget { get; }

        void Refresh();
    }
}
