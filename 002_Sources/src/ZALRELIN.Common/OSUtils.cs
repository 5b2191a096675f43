using System;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Facts about the runtime (the operating system's are in <see cref="Syromex.Library.OperatingSystemInfo"/>).
    /// </summary>
    public static class OSUtils
    {
        /// <summary>
        /// Whether the program runs on Mono.
        /// </summary>
        public static bool IsMonoCS
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }
    }
}
