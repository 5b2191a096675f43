namespace ZALRELIN.Device
{
    /// <summary>
    /// The COM event source interface of asynchronous tasks.
    /// </summary>
    public interface IAsyncTaskHandlers
    {
    }
}
