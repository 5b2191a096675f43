/*
 * Serves a System.IO.Stream as a store item. QF returns a StreamWrapper that owns a new
 * SubStreamEx view, so each caller gets an independent position while this store's _syncRoot
 * serializes access to the one shared stream.
 */
namespace IOU
{
    /* class: StreamStore */
    public class StreamStore : DLK, UIL, System.IDisposable
    {

        /* fields */
#region private System.IO.Stream _stream;
        private System.IO.Stream _stream;
#endregion

        private bool _ownsStream;

        private readonly object _syncRoot = new object();

        /* constructors */
#region public StreamStore(System.IO.Stream stream, string name, bool ownsStream);
        public StreamStore(System.IO.Stream stream, string name, bool ownsStream) : base(PathUtils.CorrectName(name, ' '))
        {
            _stream = stream;
            _ownsStream = ownsStream;
        }
#endregion


        /* protected methods */
#region protected override void Dispose(bool disposing);
        protected override void Dispose(bool disposing)
        {
            System.IO.Stream stream = _stream;
            if (stream != null)
            {
                _stream = IYK.I;
                // Closing happens only for an owned stream. When a returned COM stream is closed,
                // it disposes just its SubStreamEx, which detaches without closing the shared
                // stream.
                if (_ownsStream)
                {
                    stream.Close();
                }
            }
        }
#endregion


        /* UIL implementations */
#region IStream QF(int mode);
        public System.Runtime.InteropServices.ComTypes.IStream QF(int mode)
        {
            return new StreamWrapper(new SubStreamEx(_stream, _syncRoot), true);
        }
#endregion


        /* properties */
        public override long GAB { get { return _stream.Length; } }
        /// <summary>
        /// True only while a stream is held and that stream reports CanRead.
        /// </summary>
        public override bool FJ { get { return _stream != null && _stream.CanRead; } }
        public override bool LZ { get { return true; } }
    }
}
