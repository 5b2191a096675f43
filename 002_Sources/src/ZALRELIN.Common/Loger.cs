namespace ZALRELIN.Common
{
    /// <summary>
    /// The program's log, written through <see cref="Syromex.Library.Tracer"/> (only the calls that Tracer has no twin for).
    /// </summary>
    public static class Loger
    {
        /// <summary>
        /// Logs an error with its detail.
        /// </summary>
        public static void Error(string message, string detail)
        {
            Syromex.Library.Tracer.TraceMessage(message + " " + detail, LogLevel.Error);
        }
    }
}
