namespace ZALRELIN.Device
{
    /// <summary>
    /// The running work of an asynchronous task (see <see cref="AsyncTaskExecutionHandler"/>).
    /// </summary>
    public interface IAsyncTaskExecution
    {
    }
}
