namespace ZALRELIN.Device
{
    public interface IFileSystemInfoLength
    {
        /// <summary>
        /// Gets the size, in bytes, of the current file.
        /// </summary>
        long Length { get; }
    }
}
