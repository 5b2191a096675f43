namespace Syromex.Library
{
    /// <summary>
    /// A task that runs an OS process (see <see cref="ProcessTask"/>).
    /// </summary>
    public interface IProcessTask
    {
    }
}
