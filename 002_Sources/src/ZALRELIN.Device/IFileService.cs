namespace ZALRELIN.Device
{
    /// <summary>
    /// File management service.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Gets or sets the current directory.
        /// </summary>
        string CurrentDirectory { get; set; }

        /// <summary>
        /// Returns a file.
        /// </summary>
        /// <param name="path">File path.</param>
        IMutableFileInfo GetFileInfo(string path);

        /// <summary>
        /// Returns a directory.
        /// </summary>
        /// <param name="path">Directory path.</param>
        IMutableDirectoryInfo GetDirectoryInfo(string path);

        /// <summary>
        /// Renames a file or directory.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="name">New name.</param>
        bool Rename(string path, string name);

        /// <summary>
        /// Moves a file.
        /// </summary>
        /// <param name="sourceFileName">Source path.</param>
        /// <param name="destFileName">Destination path.</param>
        bool Move(string sourceFileName, string destFileName);

        /// <summary>
        /// Copies a file.
        /// </summary>
        /// <param name="sourceFileName">Source path.</param>
        /// <param name="destFileName">Destination path.</param>
        /// <param name="overwrite">Whether to overwrite.</param>
        bool Copy(string sourceFileName, string destFileName, bool overwrite);

        /// <summary>
        /// 路径服务。
        /// </summary>
        IPathService PathUtils { get; }
    }
}
