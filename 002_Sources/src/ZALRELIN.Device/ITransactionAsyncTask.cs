namespace ZALRELIN.Device
{
    /// <summary>
    /// A task run in a transaction.
    /// </summary>
    public interface ITransactionAsyncTask
    {
        /// <summary>
        /// Whether the task carries a count.
        /// </summary>
        bool WithCount { get; }
    }
}
