/*
 * Exposes any .NET Stream as a YIL entry with an optional name. Each stream it hands out is a new
 * WLK over the same underlying stream and one shared lock object. Whether Dispose closes the
 * underlying stream depends on ownsStream.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace Syromex.Library
{
    public class XMK : DisposableRemoteObject, YIL, IDisposable, JJL, LJL, MJL
    {
        private Stream stream;
        private bool ownsStream;
        private string name;
        /// <summary>
        /// One lock object per instance, handed to every WLK that FF and EB create.
        /// </summary>
        private readonly object syncRoot = new object();

        public XMK(Stream stream)
            : this(stream, false)
        {
        }

        public XMK(Stream stream, bool ownsStream)
            : this(stream, ownsStream, String.Empty)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
        }

        public XMK(Stream stream, bool ownsStream, string name)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
            this.name = name;
        }

        /// <summary>
        /// The field is cleared first, so FJ reports false afterwards. The stream is closed only
        /// when this instance owns it; otherwise the caller stays responsible for closing it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Stream sharedstream = this.stream;

            this.stream = null;

            if (this.ownsStream == true)
            {
                if (sharedstream != null) sharedstream.Close();
            }

            base.Dispose(disposing);
        }

        public virtual long GAB
        {
            get
            {
                // On a seekable stream the result is the bytes left from the current position,
                // e.g. Length 1000 at Position 250 gives 750. Exceptions are swallowed, so the
                // result stays -1 after Dispose or when Length throws NotSupportedException, as it
                // does on most non-seekable streams.
                long result = -1L;

                try
                {
                    if (this.stream.CanSeek)
                        result = this.stream.Length - this.stream.Position;
                    else
                        result = this.stream.Length;
                }
                catch { }

                return result;
            }
        }

        public string BE
        {
            get
            {
                String result = this.name;

                // A null name becomes an empty string, so callers never see null.
                if (result == null)
                    result = String.Empty;

                return result;
            }
        }

        public string MB
        {
            get
            {
                // A null or empty name returns an empty string without calling PathHelper.
                if (!String.IsNullOrEmpty(this.name))
                    return PathHelper.GetExtensionName(this.name);
                else
                    return String.Empty;
            }
        }

        public bool FJ
        {
            get
            {
                return (this.stream != null &&
                    this.stream.CanRead);
            }
        }

        /// <summary>
        /// Both methods ignore their options and access arguments; each call returns a new WLK over
        /// the same stream.
        /// </summary>
        public Stream FF(FileOptions options)
        {
            return new WLK(this.stream, this.syncRoot);
        }

        public Stream EB(ZIL access, FileOptions options)
        {
            return new WLK(this.stream, this.syncRoot);
        }

        public void GF()
        {
        }
    }
}
