namespace ZALRELIN.Device
{
    /// <summary>
    /// The state a task has reached when the call that starts it returns.
    /// </summary>
    public enum ExpectTaskState
    {
        /// <summary>
        /// Started (queued).
        /// </summary>
        Start,
        /// <summary>
        /// Running (or already completed).
        /// </summary>
        Running
    }
}
