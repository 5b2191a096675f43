namespace Syromex.COM
{
    /// <summary>
    /// A COM object that tells whether it is alive.
    /// </summary>
    public interface IComObjectAlive
    {
        /// <summary>
        /// Returns 0 (S_OK) while the object is alive.
        /// </summary>
        int IsAlive();
    }
}
