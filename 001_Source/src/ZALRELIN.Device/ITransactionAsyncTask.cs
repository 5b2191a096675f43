namespace ZALRELIN.Device
{
    /// <summary>
    /// A task that runs in a transaction
    /// </summary>
    public interface ITransactionAsyncTask
    {
        /// <summary>
        /// get if the task works with count
        /// </summary>
        bool WithCount { get; }
    }
}
