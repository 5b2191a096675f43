namespace A
{
    /// <summary>
    /// How a process task (UTK) follows its process.
    /// </summary>
    public enum VTK
    {
        /// <summary>
        /// Returns while the process runs.
        /// </summary>
        Z = 1,
        /// <summary>
        /// Waits for the process to exit.
        /// </summary>
        AB = 2
    }
}
