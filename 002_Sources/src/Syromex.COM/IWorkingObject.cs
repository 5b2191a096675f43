namespace Syromex.COM
{
    /// <summary>
    /// Marks a working object (see <see cref="Syromex.Library.MarshalClass"/>).
    /// </summary>
    public interface IWorkingObject
    {
    }
}
