using System;
using A;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace A
{
    [TNK]
    public static partial class QMK
    {
        public const int fu = 81920;

        [TNK]
        public static bool xp(IStream stream)
        {
            return !(stream == null);
        }

        [TNK]
        public static bool xq(IStream stream)
        {
            return !(stream == null);
        }

        [TNK]
        public static bool AB(IStream stream)
        {
            return !(stream == null);
        }

        [TNK]
        public static void I(IStream stream, Stream target)
        {
            I(stream, target, fu);
        }

        [TNK]
        public static void I(IStream stream, string path, int bufferLength)
        {
            using (Stream innerstream = File.Create(path))
            {
                QMK.I(stream, innerstream);
            }
        }

        [TNK]
        public static void I(IStream stream, Stream target, int bufferLength)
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

        private static void CopyBuffered(IStream stream, Stream target, int bufferLength)
        {
            byte[] data = new byte[bufferLength];

            int actualRead;

            while ((actualRead = QMK.I(stream, data, 0, bufferLength)) > 0)
            {
                target.Write(data, 0, actualRead);
            }
        }

        [TNK]
        public static ITK xr(IStream stream, Stream target)
        {
            return xt(stream, target, fu);
        }

        [TNK]
        public static ITK xs(IStream stream, string path, int bufferLength)
        {
            return QMK.I(stream, path, bufferLength, null, null);
        }

        [TNK]
        public static ITK I(IStream stream, string path, int bufferLength,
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

            SMK ictask
                = new SMK(stream, path, bufferLength, completed, state);

            return ictask;
        }

        [TNK]
        public static ITK I(IStream stream, Stream target,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
        {
            return QMK.I(stream, target, fu, completed, state);
        }

        [TNK]
        public static ITK xt(IStream stream, Stream target, int bufferLength)
        {
            return QMK.I(stream, target, fu,
                (ZALRELIN.Device.IAsyncTaskCompletedEventHandler)null, null);
        }

        [TNK]
        public static ITK I(IStream stream, Stream target, int bufferLength,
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

            RMK ictask
                = new RMK(stream, target, bufferLength, completed, state);

            return ictask;
        }
    }
}
