namespace ZALRELIN.Device
{
    public interface IFileSystemInfoDeletion
    {
        /// <summary>
        /// Delete a object anyway.
        /// </summary>
        void Delete();
    }
}
