/*
 * Wraps a System.IO.Stream as a folder item whose UGB returns StreamFile children built over that
 * same stream.
 */
namespace IOU
{
    public class StreamFolder : DLK, XIL
    {

        /* fields */
        private System.IO.Stream _stream;

        private bool _ownsStream;

        private readonly object _syncRoot = new object();

        /* constructors */
#region public StreamFolder(System.IO.Stream stream, string name, bool ownsStream);
        public StreamFolder(System.IO.Stream stream, string name, bool ownsStream) : base(PathUtils.CorrectName(name, ' '))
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
                // Only an owned stream is disposed here; child StreamFile objects never dispose
                // it.
                if (_ownsStream)
                {
                    stream.Dispose();
                }
            }
        }
#endregion


        /* XIL implementations */
        public WIL UGB(string name)
        {
            // Every child shares this folder's stream with ownsStream false, so disposing a child
            // leaves the stream open. The child's name is Path.Combine of bk.FullName and name.
            return new StreamFile(_stream, System.IO.Path.Combine(bk.FullName, name), false);
        }


        /* properties */
        public override bool LZ { get { return true; } }
    }
}
