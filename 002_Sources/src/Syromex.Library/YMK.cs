/*
 * An HNK built from a FileStream's name. Opening streams is delegated to an inner XMK over that
 * same FileStream, while the remaining members come from HNK.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Syromex.Library
{
    public class YMK : HNK, YIL, JJL, LJL, MJL
    {
        private XMK inner;

        public YMK(System.IO.FileStream fileStream, bool ownsStream)
            : base(fileStream.Name)
        {
           this.inner = new XMK(fileStream, ownsStream);
        }

        /// <summary>
        /// The inner XMK goes through VRK.Z first, and only then does the base GF run.
        /// </summary>
        public override void GF()
        {
             VRK.Z((YIL)inner);

            base.GF();
        }

        public override System.IO.Stream FF(System.IO.FileOptions options)
        {
            return this.inner.FF(options);
        }

        public override System.IO.Stream EB(ZIL access, System.IO.FileOptions options)
        {
            return this.inner.EB(access, options);
        }
    }
}
