namespace ZALRELIN.Device
{
    public interface IFileSystemInfoName
    {
        /// <summary>
        /// Gets the name of the file or directory.
        /// </summary>
        string Name { get; }
    }
}
