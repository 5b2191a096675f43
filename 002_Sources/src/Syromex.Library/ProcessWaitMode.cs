namespace Syromex.Library
{
    /// <summary>
    /// How a process task (<see cref="ProcessTask"/>) follows its process.
    /// </summary>
    public enum ProcessWaitMode
    {
        /// <summary>
        /// Returns while the process runs.
        /// </summary>
        NoWait = 1,
        /// <summary>
        /// Waits for the process to exit.
        /// </summary>
        WaitForExit = 2
    }
}
