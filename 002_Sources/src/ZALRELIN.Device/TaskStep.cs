namespace ZALRELIN.Device
{
    /// <summary>
    /// Task running steps (every sync thread can have zero or more steps to execute)
    /// </summary>
    public enum TaskStep
    {
        /// <summary>
        /// Task is on an unknown step.
        /// </summary>
        Unknown,
    }
}
