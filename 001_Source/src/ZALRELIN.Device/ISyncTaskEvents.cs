using System.Reflection;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device
{
    /// <summary>
    /// the completed status of a task
    /// </summary>
    [ComVisible(true)]
    public enum TaskCompletedStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [Obfuscation]
        Unknown = 0,
        /// <summary>
        /// Success
        /// </summary>
        [Obfuscation]
        Success = 1,
        /// <summary>
        /// Failure
        /// </summary>
        [Obfuscation]
        Failure = 2,
        /// <summary>
        /// Timeout
        /// </summary>
        [Obfuscation]
        Timeout = 3,
        /// <summary>
        /// Cancelled
        /// </summary>
        [Obfuscation]
        Cancelled = 4
    }

    /// <summary>
    /// the step of a task
    /// </summary>
    public enum TaskStep
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0
    }
}
