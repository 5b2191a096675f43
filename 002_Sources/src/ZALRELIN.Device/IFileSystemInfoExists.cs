namespace ZALRELIN.Device
{
    public interface IFileSystemInfoExists
    {
        /// <summary>
        /// Gets a value indicating whether a file or directory exists.
        /// </summary>
        bool Exists { get; }
    }
}
