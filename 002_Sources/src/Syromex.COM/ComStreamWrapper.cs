/*
 * Adapts two COM stream interfaces to System.IO.Stream so managed code can read, write and seek
 * them. ComStreamWrapper drives an IComStream through raw buffer pointers and return values.
 * StreamWrapper drives a ComTypes.IStream through byte arrays and out-pointers. Each wrapper keeps
 * a cached position, a length recorded by SetLength and a written flag. Flush or Dispose commits
 * pending writes, and Dispose also releases the COM object when the wrapper owns it. The GetLength
 * extension measures an IComStream by seeking to its end and then back.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using ZALRELIN.Utilities;

namespace Syromex.COM
{
    public static class IcomStreamHelper 
    {
        /// <summary>
        /// Saves the current offset, seeks to the end to get the length, then seeks back to the
        /// saved offset. For example, at offset 10 in a 50-byte stream it returns 50 and leaves the
        /// stream at 10.
        /// </summary>
        public static long GetLength(this IComStream This)
        {
           long pos= This.Seek(0, SeekOrigin.Current);
           long length= This.Seek(0, SeekOrigin.End);
           This.Seek ( pos,SeekOrigin.Begin);
           return length;
        }
    }
    /// <summary>
    /// Stream over an IComStream whose Read, Write and Seek return their results directly; data
    /// moves through pinned managed buffers.
    /// </summary>
    public class ComStreamWrapper:System.IO.Stream
    {
        /// <summary>
        /// Set to null once an owned stream is released in Dispose; CanRead, CanWrite and CanSeek
        /// all report false after that.
        /// </summary>
        protected IComStream stream;
        /// <summary>
        /// Only SetLength assigns this; Length falls back to it, and a zero-offset Seek from End
        /// uses it when seeking is disabled.
        /// </summary>
        protected  long length;
        readonly bool owned;
        /// <summary>
        /// Set by a non-empty Write so that Flush commits only when there is something to commit.
        /// </summary>
        bool hasWriten = false;
        readonly bool canSeek;
        long position;

        /// <summary>
        /// When owned is true, disposing the wrapper releases the COM stream; canSeek decides
        /// whether Length and Seek use real seeks or cached values.
        /// </summary>
        public ComStreamWrapper(IComStream stream,bool owned,bool canSeek)
        {
            this.stream = stream;
            this.owned = owned;
            this.canSeek = canSeek;
        }
        public ComStreamWrapper(IComStream stream, bool owned) :this (stream,owned, true){}
        #region Stream member
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            if (stream != null)
            {
                // Pending writes are committed before an owned stream is released, because the
                // stream is unusable afterwards.
                Flush();

                if (owned)
                {
                    ComHelper.DisposeComObject(stream);
                    stream = null;
                }
            }
        }

        public override bool CanRead
        {
            get 
            {
                return stream != null;
            }
        }

        public override bool CanSeek
        {
            get 
            {
                return stream != null && this.canSeek;
            }
        }

        public override bool CanWrite
        {
            get 
            {
                return stream != null;
            }
        }

        /// <summary>
        /// Commits only if a write happened since the last commit, so flushing a read-only wrapper
        /// never calls Commit.
        /// </summary>
        public override void Flush()
        {
            if (stream != null && hasWriten)
            {
                stream.Commit(0);
                hasWriten = false;
            }
        }

        /// <summary>
        /// A seekable stream is measured by seeking to the end and restoring the old offset.
        /// Otherwise the size comes from Stat, without the name.
        /// </summary>
        public override long Length
        {
            get 
            {
                long len = 0;
                if (stream != null)
                {
                    if (!this.CanSeek)
                    {
                        System.Runtime.InteropServices.ComTypes.STATSTG stat;
                        stream.Stat(out stat, (int)StatFlag.NoName);
                        len = stat.cbSize  ;
                        // Stat may report no size; the length from SetLength is used first, then
                        // the cached position as a lower bound.
                        if (len <= 0)
                        {
                            if (this.length > 0)
                            {
                                len = this.length;
                            }
                            else if (this.position > 0)
                            {
                                len = this.position ;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            long curpos = stream.Seek(0, SeekOrigin.Current);
                            len = stream.Seek(0, SeekOrigin.End);
                            stream.Seek(curpos, SeekOrigin.Begin);
                            return len;
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine("Error: " + e.Message + "\n" + e.StackTrace);
                        }
                    }
                }
                return len;
            }
        }

        /// <summary>
        /// The getter asks the COM stream for its current offset and refreshes the cache; the cache
        /// is returned unchanged once the stream is gone.
        /// </summary>
        public override long Position
        {
            get
            {
                if (stream != null)
                {
                    position = stream.Seek(0, SeekOrigin.Current);
                }
                return position;
            }
            set 
            {
                if (stream != null)
                {
                    stream.Seek(value, SeekOrigin.Begin);
                }
                this.position = value;
            }
        }

        /// <summary>
        /// Pins the buffer at offset and passes count straight to the COM stream; the cached
        /// position moves by the bytes actually read.
        /// </summary>
        public unsafe override int Read(byte[] buffer, int offset, int count)
        {
            fixed (byte* pBuffer = &buffer[offset])
            {
                int nRead = stream.Read((IntPtr)pBuffer, count);
                if (nRead > 0)
                {
                    position += nRead;
                }
                return nRead;
            }
        }

        /// <summary>
        /// Any real seek, and any nonzero offset, goes to the COM stream. Only a zero offset with
        /// seeking disabled is answered from cached fields.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            long newPos = 0;
            if (this.canSeek || offset != 0)
            {
                newPos = stream.Seek(offset, origin);
                this.position = newPos;
            }
            else
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                         newPos= this.position=offset;
                        break;
                    case SeekOrigin.Current:
                        this.position+=offset;
                        newPos = this.position;
                        break;
                    case SeekOrigin.End:
                       // With seeking disabled and length 100, Seek(0, End) sets and returns
                       // position 100 without calling the stream.
                       newPos= this.position = this.length+ offset ;
                        break;
                }
            }
            return newPos;
        }

        /// <summary>
        /// A failed SetSize is only traced; the cached length is still updated so Length can fall
        /// back to it.
        /// </summary>
        public override void SetLength(long value)
        {
            if (stream != null)
            {
                try
                {
                    stream.SetSize(value);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("Error: " + e.Message + "\n" + e.StackTrace);
                }
            }
            this.length = value;
        }

        public unsafe override void Write(byte[] buffer, int offset, int count)
        {
            fixed (byte* pBuffer = &buffer[offset])
            {
               
                stream.Write((IntPtr)pBuffer, count);
            }
            // Position advances by the requested count, since the COM Write here returns no byte
            // count.
            if (count > 0)
            {
                position += count;
                this.hasWriten = true;
            }
        }

        #endregion 
    }
    /// <summary>
    /// Stream over a ComTypes.IStream, which takes byte arrays and reports counts and positions
    /// through pointers to locals.
    /// </summary>
    public class StreamWrapper : System.IO.Stream
    {
        protected IStream stream;
        protected long length;
        readonly bool owned;
        bool hasWriten = false;
        readonly bool canSeek;
        long position;

        public StreamWrapper(IStream stream, bool owned, bool canSeek)
        {
            this.stream = stream;
            this.owned = owned;
            this.canSeek = canSeek;
        }

        #region Stream member
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (stream != null)
            {
                // Unlike Flush, Dispose commits only when a write is pending.
                if (hasWriten)
                {
                    stream.Commit(0);
                    hasWriten = false;
                }

                if (owned)
                {
                    ComHelper.DisposeComObject(stream);
                    stream = null;
                }
            }
        }

        public override bool CanRead
        {
            get 
            {
                return stream != null;
            }
        }

        public override bool CanSeek
        {
            get 
            {
                return stream != null && this.canSeek;
            }
        }

        public override bool CanWrite
        {
            get 
            {
                return stream != null;
            }
        }

        /// <summary>
        /// Commits whenever a stream is present, whether or not anything was written.
        /// </summary>
        public override void Flush()
        {
            if (stream != null)
            {
                stream.Commit(0);
                hasWriten = false;
            }
        }

        /// <summary>
        /// Seeks through this wrapper's own Seek, so the cached position is updated on the way and
        /// restored by the final seek.
        /// </summary>
        public override long Length
        {
            get 
            {
                long len = 0;
                if (stream != null && this.CanSeek)
                {
                    try
                    {
                        long curpos = this.Seek(0, SeekOrigin.Current);
                        len = this.Seek(0, SeekOrigin.End);
                        this.Seek(curpos, SeekOrigin.Begin);
                        return len;
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("Error: " + e.Message + "\n" + e.StackTrace);
                        return len;
                    }
                }
                // Reached when the stream is gone or seeking is disabled; it uses the SetLength
                // value, else the cached position, else 0.
                if (this.length > 0)
                {
                    len = this.length;
                }
                else if (this.position > 0)
                {
                    len = this.position ;
                }
                return len;
            }
        }

        public override long Position
        {
            get
            {
                if (stream != null)
                {
                    position = Seek(0, SeekOrigin.Current);
                }
                return position;
            }
            set 
            {
                if (stream != null)
                {
                    Seek(value, SeekOrigin.Begin);
                }
                this.position = value;
            }
        }

        /// <summary>
        /// IStream.Read fills the array from index 0 and writes the byte count into nRead through
        /// its address.
        /// </summary>
        public unsafe override int Read(byte[] buffer, int offset, int count)
        {
            int nRead = 0;
            if (offset == 0)
            {
                stream.Read(buffer, count, (IntPtr)(&nRead));
            }
            else
            {
                // For a nonzero offset, data is read into a temporary array and only the nRead
                // bytes received are copied to buffer at offset.
                byte[] searchBuf = new byte[count];
                stream.Read(searchBuf, count, (IntPtr)(&nRead));
                Buffer.BlockCopy(searchBuf, 0, buffer, offset, nRead);
            }
            if (nRead > 0)
            {
                position += nRead;
            }
            return nRead;
        }

        /// <summary>
        /// IStream.Seek takes the origin as an int, which matches SeekOrigin's values 0 to 2, and
        /// writes the new absolute position into newpos.
        /// </summary>
        public unsafe override long Seek(long offset, SeekOrigin origin)
        {
            long newpos = 0;
            stream.Seek(offset, (int)origin, (IntPtr)(&newpos));
            this.position = newpos;
            return newpos;
        }

        public override void SetLength(long value)
        {
            stream.SetSize(value);
            this.length = value;
        }

        /// <summary>
        /// IStream.Write always reads from index 0 of the array, so a slice at a nonzero offset is
        /// first copied into a temporary array.
        /// </summary>
        public unsafe override void Write(byte[] buffer, int offset, int count)
        {
            int cbWritten = 0;
            if (offset == 0)
            {
                stream.Write(buffer, count, (IntPtr)(&cbWritten));
            }

            else
            {
                byte[] buf = new byte[count];
                Buffer.BlockCopy(buffer, offset, buf, 0, count);
                stream.Write(buf, count, (IntPtr)(&cbWritten));
            }
            // Position advances by count, not by cbWritten as reported by the stream.
            if (count > 0)
            {
                position += count;
                this.hasWriten = true;
            }
        }

        #endregion 
    }

   
}
