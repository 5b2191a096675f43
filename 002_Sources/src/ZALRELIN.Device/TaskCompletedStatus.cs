using System.Reflection;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Status of a completed task.
    /// </summary>
    public enum TaskCompletedStatus
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [Obfuscation] Unknown = 0,
        /// <summary>
        /// Succeeded.
        /// </summary>
        [Obfuscation] Success = 1,
        /// <summary>
        /// Failed.
        /// </summary>
        [Obfuscation] Failure = 2,
        /// <summary>
        /// Timed out.
        /// </summary>
        [Obfuscation] Timeout = 3,
        /// <summary>
        /// Cancelled.
        /// </summary>
        [Obfuscation] Cancelled = 4,
    }
}
