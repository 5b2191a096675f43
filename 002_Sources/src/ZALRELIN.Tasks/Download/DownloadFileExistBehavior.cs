namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// What to do when the target file already exists.
    /// </summary>
    public enum DownloadFileExistBehavior
    {
        /// <summary>
        /// Skip when the file exists.
        /// </summary>
        ExistSkip = 0,
        /// <summary>
        /// Skip when the size matches.
        /// </summary>
        SizeMatchSkip = 1,
        /// <summary>
        /// Skip when time and size match.
        /// </summary>
        TimeSizeMatchSkip = 2,
        /// <summary>
        /// Replace the file.
        /// </summary>
        Replace = 3,
        /// <summary>
        /// Rename the new file.
        /// </summary>
        Rename = 4,
    }
}
