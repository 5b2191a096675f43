namespace A
{
    /// <summary>
    /// A task that runs an OS process (see <see cref="UTK"/>).
    /// </summary>
    public interface ZFK
    {
    }
}
