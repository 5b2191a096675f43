namespace A
{
    /// <summary>
    /// The state of a task.
    /// </summary>
    public enum EGK
    {
        Created,
        Waiting,
        Running,
        Completed
    }
}
