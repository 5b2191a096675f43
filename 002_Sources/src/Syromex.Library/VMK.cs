/*
 * An HNK-based file entry that also offers NHB factories: a FileStream becomes a YMK, any other
 * Stream becomes an XMK, and a path becomes a new VMK.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Syromex.Library
{
    public class VMK : HNK, YIL, JJL, LJL, MJL
    {
        public VMK(System.IO.FileInfo file)
            : base(file)
        {
        }

        public VMK(string path)
            : base(path)
        {
        }

        public static YIL NHB(System.IO.Stream stream)
        {
            return NHB(stream, false);
        }

        /// <summary>
        /// The FileStream type test decides the wrapper; ownsStream is handed on unchanged, and the
        /// single-argument overload passes false.
        /// </summary>
        public static YIL NHB(System.IO.Stream stream, bool ownsStream)
        {
            System.IO.FileStream fileStream =
                (stream as System.IO.FileStream);

            if (fileStream != null)
            {
                return new YMK(fileStream, ownsStream);
            }

            return new XMK(stream, ownsStream);
        }

        public static YIL NHB(string path)
        {
            return new VMK(path);
        }
    }
}
