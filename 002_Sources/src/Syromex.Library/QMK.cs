/*
 * Extension methods that copy data out of a COM IStream into a .NET Stream or a file, either
 * synchronously through one reusable byte buffer or by building AsyncCopyStreamTask and
 * AsyncCopyStreamToFile objects. Argument checks run before any copying starts, and overloads
 * without a buffer size use fu.
 */
using System;
using Syromex.Library;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using ZALRELIN.Device;

namespace Syromex.Library
{
    public static partial class QMK
    {
        /// <summary>
        /// Default buffer size in bytes, 80 × 1024.
        /// </summary>
        public const int fu = 81920;

        /// <summary>
        /// xp, xq and AB each only test that the reference is not null; none of them queries the
        /// IStream itself.
        /// </summary>
        public static bool xp(this IStream stream)
        {
            return !(stream == null);
        }

        public static bool xq(this IStream stream)
        {
            return !(stream == null);
        }

        public static bool AB(this IStream stream)
        {
            return !(stream == null);
        }

        public static void I(this IStream stream, Stream target)
        {
            I(stream, target, fu);
        }

        /// <summary>
        /// File.Create creates the file or truncates an existing one, and the copy runs with the
        /// default buffer size fu; the file stream is closed whether the copy ends normally or
        /// throws.
        /// </summary>
        public static void I(this IStream stream, string path, int bufferLength)
        {
            using (Stream innerstream = File.Create(path))
            {
                QMK.I(stream, innerstream);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: buffer length, null target, null stream, a target that can
        /// neither read nor write, then a target that cannot write. A closed target therefore
        /// raises ObjectDisposedException rather than NotSupportedException.
        /// </summary>
        public static void I(this IStream stream, Stream target, int bufferLength)
        {
            if (bufferLength <= 0) throw new ArgumentOutOfRangeException(
                "bufferLength", "must be positive number!");

            if (target == null)
                throw new ArgumentNullException("stream");

            if (!(xp(stream)) && !(xq(stream)))
                throw new ObjectDisposedException("stream",
                    "stream must be readable or writable!");

            if (!target.CanRead && !target.CanWrite)
                throw new ObjectDisposedException("stream",
                    "stream must be readable or writable!");

            if (!(xp(stream)))
                throw new NotSupportedException("stream be readable!");

            if (!target.CanWrite)
                throw new NotSupportedException("stream be writable!");

            CopyBuffered(stream, target, bufferLength);
        }

        /// <summary>
        /// Reads up to bufferLength bytes per pass through the QMK.I read overload and writes
        /// exactly the count returned, stopping at the first result of 0 or less. If each read
        /// fills the buffer, 200000 bytes with an 81920 buffer take reads of 81920, 81920 and
        /// 36160, then a final 0.
        /// </summary>
        private static void CopyBuffered(IStream stream, Stream target, int bufferLength)
        {
            // Allocated once and reused, so only the first actualRead bytes of each pass are
            // valid.
            byte[] data = new byte[bufferLength];

            int actualRead;

            while ((actualRead = QMK.I(stream, data, 0, bufferLength)) > 0)
            {
                target.Write(data, 0, actualRead);
            }
        }

        /// <summary>
        /// Uses fu as the buffer size and passes no completion handler.
        /// </summary>
        public static AsyncTask xr(this IStream stream, Stream target)
        {
            return xt(stream, target, fu);
        }

        public static AsyncTask xs(this IStream stream, string path, int bufferLength)
        {
            return QMK.I(stream, path, bufferLength, null, null);
        }

        /// <summary>
        /// Checks only the buffer length, the path and the stream, then returns an
        /// AsyncCopyStreamToFile built from them; no file is opened in this method.
        /// </summary>
        public static AsyncTask I(this IStream stream, string path, int bufferLength,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
        {
            if (bufferLength <= 0) throw new ArgumentOutOfRangeException(
                "bufferLength", "must be positive number!");

            if (path == null)
                throw new ArgumentNullException("file");

            if (!(xp(stream)))
            {
                if (!(xq(stream)))
                    throw new ObjectDisposedException("stream",
                    "stream must be readable or writable!");
            }

            if (!(xp(stream)))
                throw new NotSupportedException("stream be readable!");

            AsyncCopyStreamToFile ictask
                = new AsyncCopyStreamToFile(stream, path, bufferLength, completed, state);

            return ictask;
        }

        public static AsyncTask I(this IStream stream, Stream target,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
        {
            return QMK.I(stream, target, fu, completed, state);
        }

        public static AsyncTask xt(this IStream stream, Stream target, int bufferLength)
        {
            return QMK.I(stream, target, fu,
                (ZALRELIN.Device.IAsyncTaskCompletedEventHandler)null, null);
        }

        /// <summary>
        /// Runs the same checks as the synchronous copy, then returns an AsyncCopyStreamTask
        /// holding the stream, target, buffer size, handler and state; the overloads without
        /// handlers pass null for both.
        /// </summary>
        public static AsyncTask I(this IStream stream, Stream target, int bufferLength,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
        {
            if (bufferLength <= 0) throw new ArgumentOutOfRangeException(
                "bufferLength", "must be positive number!");

            if (target == null)
                throw new ArgumentNullException("stream");

            if (!(xp(stream)) && !(xq(stream)))
                throw new ObjectDisposedException("stream",
                    "stream must be readable or writable!");

            if (!target.CanRead && !target.CanWrite)
                throw new ObjectDisposedException("stream",
                    "stream must be readable or writable!");

            if (!(xp(stream)))
                throw new NotSupportedException("stream be readable!");

            if (!target.CanWrite)
                throw new NotSupportedException("stream be writable!");

            AsyncCopyStreamTask ictask
                = new AsyncCopyStreamTask(stream, target, bufferLength, completed, state);

            return ictask;
        }
    }
}
