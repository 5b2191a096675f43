namespace A
{
    /// <summary>
    /// The completed status of a task.
    /// </summary>
    public enum FGK
    {
        None,
        Succeeded,
        Failed,
        Cancelled,
        Pending
    }
}
