/*
 * Presents an OLK as a System.IO.Stream, translating Seek, Position and Length into XGB calls and
 * Flush into Commit(0). It holds no position of its own, so its position is the OLK's and is
 * shared with anyone else using that object. When it owns the OLK, Dispose releases it as a COM
 * object.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace IOU
{
    /* adaptor from OLK to System.IO.Stream */
    public partial class StreamExAdapter : Stream
    {
        /* variable */
        private OLK _seqStream;
        private bool _ownsStream;
        private bool _frozenCache;

        /* constructors */
        public StreamExAdapter(OLK stream, bool ownsStream)
        {
            _seqStream = stream;
            _ownsStream = ownsStream;
        }
        /* public methods */
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_seqStream != null)
            {
                // A commit that is still flagged is made before the object may be released. The
                // flag is cleared so a second Dispose does not repeat it.
                if (_frozenCache)
                {
                    _seqStream.Commit(0);
                    _frozenCache = false;
                }
                if (_ownsStream)
                {
                    Marshal.ReleaseComObject(_seqStream);
                    _seqStream = LYK.I;
                }
            }
        }

        /* properties */
        public override bool CanRead { get { return (_seqStream != LYK.I); } }
        public override bool CanSeek { get { return (_seqStream != LYK.I); } }
        public override bool CanWrite  { get {  return (_seqStream != LYK.I); } }
        public override void Flush()   
        { 
            if (_seqStream != null)
            {
                _seqStream.Commit(0);
                _frozenCache = false;
            }
        }
        public override long Length    
        { 
            get 
            {
                long length = 0;
                if (_seqStream != null)
                {
                    // Measures the size by seeking to the end and then restores the saved
                    // position. At position 40 of a 90-byte stream this returns 90, and the next
                    // read still starts at 40.
                    long current = _seqStream.XGB(0, System.IO.SeekOrigin.Current);
                    length = _seqStream.XGB(0, System.IO.SeekOrigin.End);
                    _seqStream.XGB(current, System.IO.SeekOrigin.Begin);
                }
                return length; 
            } 
        }

        public override long Position  
        {
            get
            {
                return _seqStream != null ? _seqStream.XGB(0, System.IO.SeekOrigin.Current) : 0;
            }

            set
            {
                if (_seqStream != null)
                {
                    _seqStream.XGB(value, System.IO.SeekOrigin.Begin);
                }
            }
        }  

        public override long Seek(long offset, SeekOrigin origin)
        {
            // Offset and origin go to XGB unchanged, and its result is returned as the new
            // position.
            return _seqStream.XGB(offset, origin);
        }

        public override void SetLength(long value)
        {
            _seqStream.SetSize(value);
        }
    }
}
