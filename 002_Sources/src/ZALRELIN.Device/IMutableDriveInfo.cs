namespace ZALRELIN.Device
{
    public interface IMutableDriveInfo : IDriveInfo
    {
        /// <summary>
        /// Gets the root directory of a drive.
        /// </summary>
        new IMutableDirectoryInfo RootDirectory { get; }
    }
}
