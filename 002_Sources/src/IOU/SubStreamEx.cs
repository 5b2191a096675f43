using System.IO;
using System.ComponentModel;

namespace IOU
{
    public class SubStreamEx : Stream, SJL
    {

        /* variables */
        private Stream _stream;
        private readonly object _syncRoot;
        private long _position;

        /* constructors */
        public SubStreamEx(Stream stream, object syncRoot)
        {
            if (syncRoot == null)
            {
                syncRoot = new object();
            }
            _stream = stream;
            _syncRoot = syncRoot;
            _position = 0;
        }

        /* protected methods */
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_syncRoot)
                {
                    if (_stream != null)
                        _stream = IYK.I;
                }
            }
            base.Dispose(disposing);
        }

    // Summary:
    //     Gets a value indicating whether the current stream supports reading.
    public override bool CanRead { 	get { return _stream.CanRead;	}}

    // Summary:
    //     Gets a value indicating whether the current stream supports seeking.
    public override bool CanSeek { get { return _stream.CanSeek; }}

    // Summary:
    //     Gets a value indicating whether the current stream supports writing.
    public override bool CanWrite { get { return _stream.CanWrite; }}

    // Summary:
    //     Clears buffers for this stream and causes any buffered data to be written
    //     to the underlying device.
    public override void Flush() { _stream.Flush(); }

    // Summary:
    //     Gets the length in bytes of the stream.
    public override long Length { get { return _stream.Length; }}

    // Summary:
    //     Gets or sets the position within the current stream.
    public override long Position { get { return _position; } set { _position = value; }}

    // Summary:
    //     Reads a sequence of bytes from the current stream and advances the position
    //     within the stream by the number of bytes read.
    public override int Read(byte[] buffer, int offset, int count)
	{
		lock (_syncRoot)
		{
			_stream.Seek(_position, System.IO.SeekOrigin.Begin);
			int read = _stream.Read(buffer, offset, count);
			if (read > 0)
			{
				_position += read;
			}

			return read;
		}
    }

    // Summary:
    //     Sets the position within the current stream.
    public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		lock (_syncRoot)
		{
			switch (origin)
			{
			case System.IO.SeekOrigin.Begin:
				_position = offset;
				break;
			case System.IO.SeekOrigin.Current:
				_position += offset;
				break;
			case System.IO.SeekOrigin.End:
				_position = _stream.Seek(offset, origin);
				break;
			}
		}

		return _position;
    }

    // Summary:
    //     Sets the length of the current stream.
    public override void SetLength(long value)
	{
		lock (_syncRoot)
		{
			_stream.SetLength(value);
			if (value < _position)
			{
				_position = value;
			}
		}
	}

    // Summary:
    //     Writes a sequence of bytes to the current stream and advances the current
    //     position within this stream by the number of bytes written.
    public override void Write(byte[] buffer, int offset, int count)
	{
		lock (_syncRoot)
		{
			_stream.Seek(_position, System.IO.SeekOrigin.Begin);
			_stream.Write(buffer, offset, count);
			if ((count > 0))
			{
				_position += count;
			}
		}
    }

    public TJL HAB { get { 
        return FQK.I(_stream); 
    	}
    }

    public event ProgressChangedEventHandler KAB
    {
    add {
            FQK.I(_stream, value);
    }
    remove {
    	    FQK.Z(_stream, value);
    }
 	}
 }
}
