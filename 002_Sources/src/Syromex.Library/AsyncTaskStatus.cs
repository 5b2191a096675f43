namespace Syromex.Library
{
    /// <summary>
    /// The completed status of a task.
    /// </summary>
    public enum AsyncTaskStatus
    {
        None,
        Succeeded,
        Failed,
        Cancelled,
        Pending
    }
}
