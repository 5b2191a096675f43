using System;

namespace Syromex.Library
{
    public static partial class LNK
    {
        public static string I(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(StringTable.Get(6361));
            }
            return LNK.Z(data, 0, (int)DYK.I(data));
        }

        private static int I(int length)
        {
            int num = length / 3 * 4;
            return num + ((length % 3 != 0) ? 4 : 0);
        }

        private const char gh = '\0';

        private static readonly char[] gi;
    }
}
