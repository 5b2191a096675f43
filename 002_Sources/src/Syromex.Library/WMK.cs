/*
 * Obsolete VMK whose FileInfo constructor also stores the file in the inherited ge field.
 */
using System;

namespace Syromex.Library
{
    [Obsolete("Please use FileConsumer instead.")]
    public class WMK : VMK
    {
        public WMK(System.IO.FileInfo file)
            : base(file)
        {
            this.ge = file;
        }

        public WMK(string path)
            : base(path)
        {
        }
    }
}
