/*
 * Adapts a System.IO.Stream to the COM IStream interface and to OLK and SJL, so managed streams
 * can be handed to COM callers. Every data and seek call takes this wrapper's own lock, and Commit
 * maps to Flush. The pointer-based UP and WGB forward to the SIL that JYK.I gives for the stream
 * when there is one; otherwise they copy through a managed buffer. Dispose replaces the SIL and
 * stream fields and closes the stream only when it is owned.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IOU
{
    using LPVOID = IntPtr;
    using LARGE_INTEGER = Int64;

    public partial class StreamWrapper : MarshalClass, OLK, IStream, SJL
    {
        // Member variable: stream
        protected Stream _stream;

        // Member variable: underlying
        private SIL _target;

        // Member variable: ownsStream
        private bool _ownsStream;

        // Lock object
        private readonly object _syncRoot = new object();

        // Constructor
        public StreamWrapper(Stream stream) : this(stream, false)
        {
        }

        // Constructor
        public StreamWrapper(Stream stream, bool ownsStream) : base()
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(StringTable.Get(1824));
            }

            _stream = stream;
            // Looked up once and kept. When JYK.I yields an object, the pointer-based UP and WGB
            // delegate to it instead of copying.
            _target = JYK.I(stream);
            _ownsStream = ownsStream;
        }

        // Constructor
        public StreamWrapper(string path) : this(File.OpenRead(path), true)
        {
        }

        protected override void Dispose(bool disposing)
        {
            _target = HYK.I;

            Stream s = _stream;
            _stream = IYK.I;

            // Only an owned stream is closed; the path constructor, Create and Open all pass
            // ownsStream true.
            if (_ownsStream)
            {
                if (s != null)
                    s.Close();
            }
        }

        public static StreamWrapper Create(string path)
        {
            // File.Create makes a new file or truncates an existing one, and the returned wrapper
            // owns and closes it.
            return new StreamWrapper(File.Create(path), true);
        }

        public static StreamWrapper Open(string path)
        {
            return new StreamWrapper(File.OpenRead(path), true);
        }


        // Static utility method.
        public static LARGE_INTEGER Seek(OLK stream, LARGE_INTEGER offset, SeekOrigin origin)
        {
            // A null stream gives 0 instead of a call.
            return stream != null ? stream.XGB(offset, origin) : 0;
        }

        // Method: Commit
        public void Commit(int grfCommitFlags)
        {
            lock (_syncRoot)
            {
                // Commit flags are ignored; committing only flushes the managed stream.
                _stream.Flush();
            }
        }

        // Method: CopyTo
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            lock (_syncRoot)
            {
                // Copies at most cb bytes in 4096-byte blocks and shrinks the last one: for cb
                // 10000 the blocks are 4096, 4096 and 1808.
                const int BLOCK_SIZE = 4096; // copy data in 4K blocks
                byte[] buffer = CYK.I(BLOCK_SIZE);

                long copiedSoFar = 0;
                while (copiedSoFar < cb)
                {
                    int blockSize = BLOCK_SIZE;

                    if (copiedSoFar + blockSize > cb)
                    {
                        blockSize = (int)(cb - copiedSoFar);
                    }

                    // Reads go through UP, which takes the same lock again; C# locks are reentrant
                    // for the owning thread, so this does not block.
                    int numberOfBytesRead = UP(buffer, blockSize);

                    // Reaching the end of the source stops the copy early, and the counts then
                    // report only what was actually read.
                    if (numberOfBytesRead == 0)
                    {
                        break;
                    }

                    IntPtr writtenBytesCount = IntPtr.Zero; // == 0
                    // The destination's written count is not requested. The bytes read are counted
                    // as written, and the same total is reported through both pcbRead and
                    // pcbWritten.
                    pstm.Write(buffer, numberOfBytesRead, writtenBytesCount);
                    copiedSoFar += numberOfBytesRead;
                }

                if (IntPtr.Zero != pcbRead)
                {
                    Marshal.WriteInt64(pcbRead, copiedSoFar);
                }

                if (IntPtr.Zero != pcbWritten)
                {
                    Marshal.WriteInt64(pcbWritten, copiedSoFar);
                }
            }
        }

        // Method: GetBaseStream
        public Stream NHB()
        {
            return _stream;
        }

        // Method: LockRegion
        public void LockRegion(LARGE_INTEGER libOffset, LARGE_INTEGER cb, int dwLockType)
        {
        }

        // Method: Read
        public unsafe void Read(byte[] buffer, int length, IntPtr pcbRead)
        {
            lock (_syncRoot)
            {
                // The count is Stream.Read's result, which can be fewer than length.
                int read = _stream.Read(buffer, 0,  length);
                if (IntPtr.Zero != pcbRead)
                {
                    *(((int*)(((void*)pcbRead))))		    = read;
                }
            }
        }


        public int UP(byte[] buffer, int length)
        {
            lock (_syncRoot)
            {
                return _stream.Read(buffer, 0, length);
            }
        }


        // Method: Seek
        public unsafe void Seek(LARGE_INTEGER offset, int origin, IntPtr plibNewPosition)
        {
            if (origin < 3)
            {
                lock (_syncRoot)
                {
                    // Origin values 0 to 2 map directly to SeekOrigin Begin, Current and End.
                    // Origin 3 or more does nothing and leaves plibNewPosition unwritten.
                    long num = _stream.Seek(offset, (System.IO.SeekOrigin)origin);
                    if (IntPtr.Zero != plibNewPosition)
                    {
                        *(((long*)(((void*)plibNewPosition))))		    = num;
                    }
                }
            }
        }

        // Method: SetSize
        public void SetSize(long value)
        {
            lock (_syncRoot)
            {
                _stream.SetLength(value);
            }
        }

        // Method: Stat
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = default(System.Runtime.InteropServices.ComTypes.STATSTG);
            // Only the type, size and lock-support fields are set; the rest of STATSTG, including
            // the name, stays default.
            pstatstg.type = 2;
            pstatstg.cbSize = _stream.Length;
            pstatstg.grfLocksSupported = 2;
        }

        // Method: UnlockRegion
        public void UnlockRegion(LARGE_INTEGER libOffset, LARGE_INTEGER cb, int dwLockType)
        {
        }

        // Method: Write
        public unsafe void Write(byte[] buffer, int length, IntPtr pcbWritten)
        {
            lock (_syncRoot)
            {
               // Stream.Write either writes all bytes or throws, so the full length is reported as
               // written.
               _stream.Write(buffer, 0,  length);
             
                if (IntPtr.Zero != pcbWritten)
                {
                    *(((int*)(((void*)pcbWritten))))		    = length;
                }
            }
        }

        public int WGB(byte[] buffer, int length)
        {
            lock (_syncRoot)
            {
                _stream.Write(buffer, 0, length);
                return length;
            }
        }

        public int UP(LPVOID buffer, int length)
        {
            lock (_syncRoot)
            {
                if (_target != null)
                    return _target.UP(buffer, length);

                byte[] managed = CYK.I(length);
                int numberOfBytesRead = _stream.Read(managed, 0, length);
                // Only numberOfBytesRead bytes are copied out, so a short read leaves the rest of
                // the native buffer untouched.
                Marshal.Copy(managed, 0, buffer, numberOfBytesRead);
                return numberOfBytesRead;
            }
        }

        public int WGB(LPVOID buffer, int length)
        {
            lock (_syncRoot)
            {
                if (_target != null)
                    return _target.WGB(buffer, length);

                byte[] managed = CYK.I(length);
                Marshal.Copy(buffer, managed, 0, length);
                _stream.Write(managed, 0, length);
                return length;
            }
        }

        public long XGB(long offset, SeekOrigin origin)
        {
            // Origins past End skip the seek and return the current Position outside the lock.
            if (origin <= System.IO.SeekOrigin.End)
            {
                lock (_syncRoot)
                {
                    return _stream.Seek(offset, origin);
                }
            }
            return _stream.Position;
        }

        public TJL HAB { get { return FQK.I(_stream); } }

        public event System.ComponentModel.ProgressChangedEventHandler KAB 
        {
            add { FQK.I(_stream, value); }
            remove { FQK.Z(_stream, value); }
        }
    }
}
