using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace Syromex.COM
{
    /// <summary>
    /// Helpers for COM streams.
    /// </summary>
    public static class IStreamHelper
    {
        /// <summary>
        /// Moves the stream's cursor and returns the new position.
        /// </summary>
        public static unsafe long Seek(IStream stream, long offset, SeekOrigin origin)
        {
            long position = 0;
            stream.Seek(offset, (int)origin, (IntPtr)(&position));
            return position;
        }
    }
}
