namespace Syromex.COM
{
    /// <summary>
    /// Marks a working object (see <see cref="A.MarshalClass"/>).
    /// </summary>
    public interface IWorkingObject
    {
    }
}
