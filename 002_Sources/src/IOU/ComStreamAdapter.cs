/*
 * Presents a COM IStream as a System.IO.Stream: position and length queries go through Seek, Flush
 * and Dispose commit through IStream.Commit(0), and SetLength maps to SetSize. The adapter keeps
 * no position of its own. Every call therefore acts on the IStream's current seek pointer, which
 * any other holder of the same IStream also moves.
 */
namespace IOU
{
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public partial class ComStreamAdapter : Stream
    {

        /* variable */
#region private IStream _stream;
        private IStream _stream;
#endregion
#region private bool _ownsStream;
        /// <summary>
        /// When true, Dispose passes the IStream to Marshal.ReleaseComObject, which drops this
        /// runtime wrapper's reference to the COM object.
        /// </summary>
        private bool _ownsStream;
#endregion
#region private bool _frozenCache;
        private bool _frozenCache;
#endregion

        /* constructors */
#region public ComStreamAdapter(IStream stream, bool ownsStream);
        public ComStreamAdapter(IStream stream, bool ownsStream) : base()
        {
            _stream = stream;
            _ownsStream = ownsStream;
        }
#endregion

        /* public methods */
#region protected override void Dispose(bool disposing);
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. The pending commit and the release follow, so the commit
            // still reaches the IStream before it is released.
            base.Dispose(disposing);
            if (_stream != null)
            {
                // A set _frozenCache triggers one final Commit(0) before the release. The flag is
                // cleared so the commit is not repeated.
                if (_frozenCache)
                {
                    _stream.Commit(0);
                    _frozenCache = false;
                }
                if (_ownsStream)
                {
                    Marshal.ReleaseComObject(_stream);
                    _stream = BYK.I;
                }
            }
        }
#endregion


        /* properties */
        public override bool CanRead { get { return (_stream != BYK.I); } }
        public override bool CanSeek { get { return (_stream != BYK.I); } }
        public override bool CanWrite  { get {  return ( _stream != BYK.I); } }
        public override void Flush()
        {
           if (_stream != null)
           {
               _stream.Commit(0);
               _frozenCache = false;
           } 
        }
        public override long Length    
        { 
            get 
            {
                long length = 0;
                if (_stream != null)
                {
                    // Length saves the current position, seeks to the end to learn the size, then
                    // seeks back. For example, at position 100 in a 500-byte stream it returns 500
                    // and leaves the pointer at 100.
                    long current = Seek(0, System.IO.SeekOrigin.Current);
                    length = Seek(0, System.IO.SeekOrigin.End);
                    Seek(current, System.IO.SeekOrigin.Begin);
                }
                return length; 
            } 
        }
        public override long Position  
        {
            get
            {
                return _stream != null ? Seek(0, System.IO.SeekOrigin.Current) : 0;
            }

            set
            {
                if (_stream != null)
                {
                    Seek(value, System.IO.SeekOrigin.Begin);
                }
            }
        }  

        public override void SetLength(long value)
        {
            _stream.SetSize(value);
        }
    }
}
