namespace ZALRELIN.Device
{
    /// <summary>
    /// Procedure that loads sync data.
    /// </summary>
    /// <param name="taskState">Expected task state.</param>
    /// <param name="loadkind">The loading kind.</param>
    /// <param name="completed">Event when the load operation completes.</param>
    /// <param name="userState">Loading state description.</param>
    public delegate IAsyncTask SyncLoadProc(ExpectTaskState taskState, SyncLoadKind loadkind, SyncCompletedHandler completed, object userState);
}
