/*
 * Wraps a UJL source as a COM-facing entry. Metadata comes from an entry chosen at construction,
 * while FJ, GAB and opened streams come from the source. Empty BE or SG values fall back to
 * XRK.abx(source). The instance owns the source and disposes it together with itself.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace Syromex.Library
{
    public class PMK : OMK, UIL
    {
        private UJL source;

        /// <summary>
        /// When the source also implements FJL, the source itself, cast to HJL, becomes the entry
        /// and the file argument is ignored; otherwise the file is used.
        /// </summary>
        public PMK(HJL file, UJL source)
            : base(source as FJL == null ? file : (HJL)source)
        {
            this.source = source;
        }

        public PMK(string path, UJL source)
            : base(new OSK(path))
        {
            this.source = source;
        }

        public 	PMK(UJL source)
            : base(new OSK(XRK.aby(source)))
        {
            this.source = source;
        }

        /// <summary>
        /// Disposes the base first, then the source once; clearing the field makes a second Dispose
        /// skip it, but QF, FJ and GAB would then throw on the null source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            UJL info = this.source;

            if (info != null)
            {
                ((IDisposable)info).Dispose();

                this.source = null;
            }
        }

        public IStream QF(int fileOptions)
        {
            // The int is cast straight to FileOptions, so callers must pass FileOptions flag
            // values; the result is wrapped in a JLK.
            return new JLK(this.source.QF((FileOptions)fileOptions), true);
        }

        public override bool FJ
        {
            get
            {
                return source.FJ;
            }
        }

        public override string BE
        {
            get
            {
                String result = base.BE;

                if (String.IsNullOrEmpty(result))
                    result = XRK.abx(source);

                return result;
            }
        }

        public override string SG
        {
            get
            {
                string result = base.SG;

                if (String.IsNullOrEmpty(result)) result =
                    (XRK.abx(source));

                return result;
            }
        }

        public override long GAB
        {
            get
            {
                return (source).GAB;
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
