namespace Syromex.Library
{
    /// <summary>
    /// The state of a task.
    /// </summary>
    public enum AsyncTaskRunState
    {
        Created,
        Waiting,
        Running,
        Completed
    }
}
