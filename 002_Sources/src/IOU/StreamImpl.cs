/*
 * Implements the COM stream interface over another stream while keeping a private seek offset, so
 * several instances can share one underlying stream and one lock. Begin and Current seeks move
 * only that offset. Clone and CopyTo first reposition the shared stream to the offset through
 * VLK.I under _syncRoot. WGB throws NotSupportedException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IOU
{
    using ISequentialStream = System.Runtime.InteropServices.ComTypes.IStream;

    public partial class StreamImpl : MarshalClass, OLK, ISequentialStream
    {

        // Member variable: stream
        private ISequentialStream _stream;

        // Lock object
        private readonly object _syncRoot;

        // Member variable: seekOffset
        private long _seekOffset;

        // Member variable: ownsStream
        private bool _ownsStream;

        // Constructor
        public StreamImpl(ISequentialStream stream, object syncRoot, bool ownsStream)
        {
            if (syncRoot == null)
            {
                // A null syncRoot gets a private lock, so this instance is then serialized only
                // against itself.
                syncRoot = new object();
            }
            _stream = stream;
            _syncRoot = syncRoot;
            _seekOffset = 0;
            _ownsStream = ownsStream;
        }

        protected override void Dispose(bool disposing)
        {
            // Only an owned stream is passed to BKK.I. In every case the field is replaced before
            // base disposal.
            if (_ownsStream)
            {
                ISequentialStream stream = _stream;
                if (stream != null)
                {
                    _stream = BYK.I;
                    BKK.I(stream);
                }
            }
            _stream = BYK.I;
            base.Dispose(disposing);
        }

        #region ISequentialStream Members

        public void Clone(out ISequentialStream ppstm)
        {
            lock (_syncRoot)
            {
                // Another user may have moved the shared stream's position, so it is set back to
                // this object's offset before cloning.
                VLK.I(_stream, _seekOffset, SeekOrigin.Begin);
                _stream.Clone(out ppstm);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            _stream.Commit(grfCommitFlags);
        }

        public void CopyTo(ISequentialStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            lock (_syncRoot)
            {
                VLK.I(_stream, _seekOffset, SeekOrigin.Begin);
                _stream.CopyTo(pstm, cb, pcbRead, pcbWritten);
                // The position after the copy becomes the new private offset, so the next call
                // continues where CopyTo stopped.
                _seekOffset = VLK.I(_stream, 0, SeekOrigin.Current);
            }
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            _stream.LockRegion(libOffset, cb, dwLockType);
        }

        public void Revert()
        {
            _stream.Revert();
        }

        public unsafe void Seek(long offset, int origin, IntPtr plibNewPosition)
        {
            if (origin < 3)
            {
                SeekOrigin origin3 = (SeekOrigin)origin;
                switch (origin3)
                {
                case SeekOrigin.Begin:
                    // Begin and Current change only the private offset, without touching the
                    // shared stream or taking the lock. For example, offset 100 followed by
                    // Seek(-30, Current) gives 70.
                    _seekOffset = offset;
                    break;
                case SeekOrigin.Current:
                    _seekOffset += offset;
                    break;
                case SeekOrigin.End:
                    lock (_syncRoot)
                    {
                        // End depends on the stream's size, so it is resolved by seeking the
                        // shared stream under the lock and keeping the value VLK.I returns.
                        _seekOffset = VLK.I(_stream, offset, SeekOrigin.End);
                    }
                    break;
                }
                // A zero pointer means the caller wants no result. Origins of 3 or more skip this
                // write and leave the offset unchanged.
                if (IntPtr.Zero != plibNewPosition)
                {
                    *(((long*)(((void*)plibNewPosition))))		    = _seekOffset;
                }
            }
        }

        public void SetSize(long libNewSize)
        {
            lock (_syncRoot)
            {
                _stream.SetSize(libNewSize);
                // After shrinking, an offset past the new end is pulled back to it: offset 500
                // with SetSize(200) leaves the offset at 200.
                if (libNewSize < _seekOffset)
                {
                    _seekOffset = libNewSize;
                }
            }
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            _stream.Stat(out pstatstg, grfStatFlag);
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            _stream.UnlockRegion(libOffset, cb, dwLockType);
        }

        public int WGB(IntPtr v, int length)
        {
            throw new NotSupportedException();
        }

        public long XGB(long offset, SeekOrigin origin)
        {
            return VLK.I(_stream, offset, origin);
        }
        #endregion
    }
}
