/*
 * Wraps a COM IStream and gives the wrapper a cursor of its own. Every read, write, copy and clone
 * first seeks the source to this wrapper's position under a lock, then advances the position by
 * the byte count the source reports. Because the caller can supply the lock object, several
 * wrappers over one source can share it while each keeps a separate position. Seeks from Begin or
 * Current only change the stored position, and only a seek from End consults the source. Commit,
 * Revert, Stat and the region locks pass straight through, and Dispose releases the source only
 * when the wrapper owns it.
 */
namespace System.IO
{
    public class ComStreamAlone : Syromex.Library.MarshalClass, ZALRELIN.Utilities.IComStream, System.Runtime.InteropServices.ComTypes.IStream
    {
        /// <summary>
        /// The wrapped stream. It is set to null on Dispose whether or not it was released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IStream source;
        private readonly Object syncRoot;
        /// <summary>
        /// This wrapper's cursor, in bytes from the start of the source. It is kept apart from the
        /// source's own seek pointer, which other users of the same source may move.
        /// </summary>
        private Int64 position;
        /// <summary>
        /// When true, Dispose hands the source to ComHelper.DisposeComObject. When false, the
        /// reference is only dropped.
        /// </summary>
        private readonly bool owned;

        public ComStreamAlone(System.Runtime.InteropServices.ComTypes.IStream source, Object syncRoot, bool owned)
        {
            // With no shared lock object a private one is made, so this wrapper then serializes
            // only its own calls.
            if (syncRoot == null)
            {
                syncRoot = new Object();
            }

            this.source = source;
            this.syncRoot = syncRoot;
            this.position = 0;
            this.owned = owned;
        }

        /// <summary>
        /// Taking a local copy and nulling the field first means the reference is cleared before it
        /// is released. The later assignment clears it in the not-owned case as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.owned)
            {
                var o = source;
                if (o != null)
                {
                    source = null;
                    Syromex.COM.ComHelper.DisposeComObject(o);
                }
            }

            source = null;
            base.Dispose(disposing);
        }

        #region IStream 成员

        /// <summary>
        /// The source is seeked to this wrapper's position before cloning, so the clone starts
        /// there. The result is a clone of the source, not another wrapper.
        /// </summary>
        public void Clone(out System.Runtime.InteropServices.ComTypes.IStream ppstm)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                this.source.Clone(out ppstm);
            }
        }

        /// <summary>
        /// Passed straight to the source, without the lock and without touching the stored
        /// position.
        /// </summary>
        public void Commit(Int32 grfCommitFlags)
        {
            this.source.Commit(grfCommitFlags);
        }

        /// <summary>
        /// Copies from this wrapper's position, but the stored position is not advanced afterwards,
        /// so a following read starts at the same place.
        /// </summary>
        public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm, Int64 cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                this.source.CopyTo(pstm, cb, pcbRead, pcbWritten);
            }
        }

        public void LockRegion(Int64 libOffset, Int64 cb, Int32 dwLockType)
        {
            this.source.LockRegion(libOffset, cb, dwLockType);
        }

        /// <summary>
        /// The source writes its byte count into the local cbRead through a pointer, so pcbRead may
        /// be null. The position grows by exactly that count: position 100 and a 40-byte read leave
        /// it at 140.
        /// </summary>
        public unsafe void Read(Byte[] pv, Int32 cb, IntPtr pcbRead)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbRead = 0;
                this.source.Read(pv, cb, new IntPtr(&cbRead));
                if (cbRead > 0)
                {
                    this.position += cbRead;
                }

                // The count is copied out only when the caller supplied a location for it.
                if (pcbRead != IntPtr.Zero)
                {
                    *(Int32*)pcbRead.ToPointer() = cbRead;
                }
            }
        }

        /// <summary>
        /// Same steps as the pointer overload, but the count always reaches the caller through
        /// readed, and it is 0 when nothing was read.
        /// </summary>
        public unsafe void Read(Byte[] pv, int cb, ref Int32 readed)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbRead = 0;
                this.source.Read(pv, cb, new IntPtr(&cbRead));
                if (cbRead > 0)
                {
                    this.position += cbRead;
                }

                readed = cbRead;
            }
        }

        /// <summary>
        /// Same steps again, with the byte count as the return value.
        /// </summary>
        public unsafe Int32 Read(Byte[] pv, Int32 cb)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbRead = 0;
                this.source.Read(pv, cb, new IntPtr(&cbRead));
                if (cbRead > 0)
                {
                    this.position += cbRead;
                }

                return cbRead;
            }
        }

        public void Revert()
        {
            this.source.Revert();
        }

        /// <summary>
        /// Begin and Current are resolved from the stored position alone, without calling the
        /// source. End needs the source's size, so the source is seeked under the lock and its
        /// resulting offset is kept. With the position at 50, Seek(-10, Current) gives 40, while
        /// Seek(-10, End) on a 200-byte source gives 190.
        /// </summary>
        public unsafe void Seek(Int64 dlibMove, Int32 dwOrigin, IntPtr plibNewPosition)
        {
            // Origins above 2 leave the position unchanged and write nothing to plibNewPosition.
            if (dwOrigin > 2)
            {
                return;
            }

            SeekOrigin eOrigin = (SeekOrigin)dwOrigin;
            switch (eOrigin)
            {
                case SeekOrigin.Begin:
                    this.position = dlibMove;
                    break;
                case SeekOrigin.Current:
                    this.position += dlibMove;
                    break;
                case SeekOrigin.End:
                    lock (this.syncRoot)
                    {
                        this.position = Syromex.COM.IStreamHelper.Seek(this.source, dlibMove, SeekOrigin.End);
                    }
                    break;
            }

            // The resulting position is reported only when the caller passed a location for it.
            if (plibNewPosition != IntPtr.Zero)
            {
                *(Int64*)plibNewPosition.ToPointer() = this.position;
            }
        }

        /// <summary>
        /// After resizing, a position past the new end is pulled back to it. Position 300 with
        /// SetSize(200) becomes 200, while a position of 100 is kept.
        /// </summary>
        public void SetSize(Int64 libNewSize)
        {
            lock (this.syncRoot)
            {
                this.source.SetSize(libNewSize);
                if (libNewSize < this.position)
                {
                    this.position = libNewSize;
                }
            }
        }

        /// <summary>
        /// StatFlag is passed on as its integer value.
        /// </summary>
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, ZALRELIN.Utilities.StatFlag grfStatFlag)
        {
            this.source.Stat(out pstatstg, (Int32)grfStatFlag);
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, Int32 grfStatFlag)
        {
            this.source.Stat(out pstatstg, grfStatFlag);
        }

        public void UnlockRegion(Int64 libOffset, Int64 cb, Int32 dwLockType)
        {
            this.source.UnlockRegion(libOffset, cb, dwLockType);
        }

        /// <summary>
        /// Writes at this wrapper's position and advances it by the bytes the source reports
        /// written. pcbWritten is filled only when it is non-null.
        /// </summary>
        public unsafe void Write(Byte[] pv, Int32 cb, IntPtr pcbWritten)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbWritten = 0;
                this.source.Write(pv, cb, new IntPtr(&cbWritten));
                if (cbWritten > 0)
                {
                    this.position += cbWritten;
                }

                if (pcbWritten != IntPtr.Zero)
                {
                    *(Int32*)pcbWritten.ToPointer() = cbWritten;
                }
            }

        }

        public unsafe Int32 Write(Byte[] pv, Int32 cb)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbWritten;
                this.source.Write(pv, cb, new IntPtr(&cbWritten));
                if (cbWritten > 0)
                {
                    this.position += cbWritten;
                }

                return cbWritten;
            }
        }

        /// <summary>
        /// The written count reaches the caller before the position is advanced by it.
        /// </summary>
        public unsafe void Write(Byte[] pv, Int32 cb, ref Int32 written)
        {
            lock (this.syncRoot)
            {
                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbWritten;
                this.source.Write(pv, cb, new IntPtr(&cbWritten));
                written = cbWritten;
                if (written > 0)
                {
                    this.position += written;
                }
            }
        }

        /// <summary>
        /// Reads through a temporary managed array of len bytes. Only the cbRead bytes actually
        /// read are copied into the native buffer, and the position advances by the same amount.
        /// </summary>
        public unsafe Int32 Read(IntPtr buf, Int32 len)
        {
            lock (this.syncRoot)
            {
                Byte[] bytes = new Byte[len];

                Syromex.COM.IStreamHelper.Seek(this.source, this.position, SeekOrigin.Begin);
                Int32 cbRead;
                this.source.Read(bytes, len, new IntPtr(&cbRead));
                if (cbRead > 0)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bytes, 0, buf, cbRead);
                    this.position += cbRead;
                }

                return cbRead;
            }
        }

        public Int32 Write(IntPtr buf, Int32 len)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delegates to the COM-style Seek with no output pointer, then returns the stored
        /// position.
        /// </summary>
        public Int64 Seek(Int64 dlibMove, System.IO.SeekOrigin dwOrigin)
        {
            Seek(dlibMove, (Int32)dwOrigin, IntPtr.Zero);
            return this.position;
        }

        public Int64 CopyTo(ZALRELIN.Utilities.IComStream pstm, Int64 cb, ref Int64 pcbRead)
        {
            throw new NotSupportedException();
        }

        public ZALRELIN.Utilities.IComStream Clone()
        {
            throw new NotSupportedException();
        }

        #endregion IStream 成员
    }
}
