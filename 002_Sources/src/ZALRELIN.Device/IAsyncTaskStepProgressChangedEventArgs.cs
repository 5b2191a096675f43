namespace ZALRELIN.Device
{
    /// <summary>
    /// Progress of one step of an asynchronous task.
    /// </summary>
    public interface IAsyncTaskStepProgressChangedEventArgs : IProgressChangedEventArgs
    {
    }
}
