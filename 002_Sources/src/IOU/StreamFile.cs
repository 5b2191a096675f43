/*
 * Exposes a System.IO.Stream as a file item. Each FF call returns a StreamWrapper that owns a new
 * SubStreamEx; that SubStreamEx keeps its own position and reseeks the shared stream under this
 * file's _syncRoot, so several handles can read independently.
 */
namespace IOU
{
    public class StreamFile : DLK, WIL, System.IDisposable
    {

        /* fields */
        private System.IO.Stream _stream;

        private bool _ownsStream;

        /// <summary>
        /// Shared by every SubStreamEx this file creates, so their seek-then-read and
        /// seek-then-write pairs on the one underlying stream cannot interleave.
        /// </summary>
        private readonly object _syncRoot = new object();

        /* constructors */
#region public StreamFile(System.IO.Stream stream, string name, bool ownsStream);
        public StreamFile(System.IO.Stream stream, string name, bool ownsStream) : base(PathUtils.CorrectName(name, ' '))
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
                // Only an owned stream is closed; one passed in with ownsStream false stays open
                // for its owner.
                if (_ownsStream)
                {
                    stream.Close();
                }
            }
        }
#endregion

        public System.Runtime.InteropServices.ComTypes.IStream FF(int mode)
        {
            return new StreamWrapper(new SubStreamEx(_stream, _syncRoot), true);
        }


        /* properties */
        public override long GAB { get { return _stream != null ? _stream.Length : -1; } }
        public override bool FJ { get { return _stream != null && _stream.CanRead; } }
        public override bool LZ { get { return true; } }
    }
}
