/*
 * Presents a YIL source as a COM-facing entry: metadata comes from an FNK built on the given path,
 * while FJ and opened streams come from the source.
 */
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace Syromex.Library
{
    public class NMK : OMK, XIL, WIL
    {
        private YIL Source
        {
            get;
            set;
        }

        public NMK(string path, YIL source)
            : base(new FNK(path))
        {
            this.Source = source;
        }

        /// <summary>
        /// Ignores the name and returns this same instance.
        /// </summary>
        public WIL UGB(string name)
        {
            return this;
        }

        public IStream FF(int options)
        {
            // Wraps the source's stream in a JLK to expose it as an IStream; the int is cast
            // directly to FileOptions.
            return new JLK(this.Source.FF((FileOptions)options), true);
        }

        public override bool FJ
        {
            get
            {
                return this.Source.FJ;
            }
        }

        public override bool LZ
        {
            get
            {
                return true;
            }
        }
    }
}
