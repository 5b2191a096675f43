using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Syromex.Library;
using Syromex.COM;
using Syromex.Utilities;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.COMStream;
using ZALRELIN.Utilities;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Syromex.Library.Tests
{
    /// <summary>A COM stream over a MemoryStream, as a COM caller would hand one in.</summary>
    internal sealed class MemoryComStream : IStream, IComStream, IDisposable
    {
        public readonly MemoryStream Inner;
        public int Commits;
        public bool Disposed;

        public MemoryComStream(byte[] data)
        {
            Inner = new MemoryStream();
            Inner.Write(data, 0, data.Length);
            Inner.Position = 0;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            var read = Inner.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Inner.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            var position = Inner.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize) { Inner.SetLength(libNewSize); }
        public void Commit(int grfCommitFlags) { Commits++; }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Stat(out STATSTG pstatstg, int grfStatFlag) { pstatstg = new STATSTG { cbSize = Inner.Length }; }
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Clone(out IStream ppstm) { throw new NotSupportedException(); }

        public int Read(IntPtr buffer, int count)
        {
            var bytes = new byte[count];
            var read = Inner.Read(bytes, 0, count);
            Marshal.Copy(bytes, 0, buffer, read);
            return read;
        }

        public int Write(IntPtr buffer, int count)
        {
            var bytes = new byte[count];
            Marshal.Copy(buffer, bytes, 0, count);
            Inner.Write(bytes, 0, count);
            return count;
        }

        public long Seek(long offset, SeekOrigin origin) { return Inner.Seek(offset, origin); }
        public long CopyTo(IComStream target, long count, ref long written) { throw new NotSupportedException(); }
        IComStream IComStream.Clone() { throw new NotSupportedException(); }
        public void Dispose() { Disposed = true; }
    }

    public class ComStreamTests
    {
        private static readonly byte[] Text = Encoding.ASCII.GetBytes("ABCDEFGHIJ");

        [Fact]
        public void ComStreamWrapperWorksAsAStream()
        {
            var com = new MemoryComStream(Text);
            Assert.Equal(10, com.GetLength());
            using (var stream = new ComStreamWrapper(com, true))
            {
                var buffer = new byte[4];
                Assert.Equal(4, stream.Read(buffer, 0, 4));
                Assert.Equal("ABCD", Encoding.ASCII.GetString(buffer));
                Assert.Equal(4, stream.Position);
                stream.Seek(-2, SeekOrigin.End);
                Assert.Equal(8, stream.Position);
                stream.Write(Encoding.ASCII.GetBytes("xyz"), 0, 3);
                Assert.Equal(11, stream.Length);
                stream.Flush();
                Assert.Equal(1, com.Commits);
                stream.SetLength(5);
                Assert.Equal(5, stream.Length);
                Assert.True(stream.CanSeek && stream.CanRead && stream.CanWrite);
            }
            Assert.True(com.Disposed);
            Assert.Equal("ABCDE", Encoding.ASCII.GetString(com.Inner.ToArray()));

            var unseekable = new ComStreamWrapper(new MemoryComStream(Text), false, false);
            Assert.False(unseekable.CanSeek);
            Assert.Equal(10, unseekable.Length);
            unseekable.Seek(3, SeekOrigin.Begin);
            Assert.Equal(3, unseekable.Position);
        }

        [Fact]
        public void StreamWrapperWorksOverAnIStream()
        {
            var com = new MemoryComStream(Text);
            using (var stream = new Syromex.COM.StreamWrapper(com, true, true))
            {
                var buffer = new byte[6];
                Assert.Equal(3, stream.Read(buffer, 2, 3));
                Assert.Equal("ABC", Encoding.ASCII.GetString(buffer, 2, 3));
                Assert.Equal(10, stream.Length);
                Assert.Equal(3, stream.Position);
                stream.Position = 9;
                stream.Write(Encoding.ASCII.GetBytes("--12"), 2, 2);
                Assert.Equal(11, stream.Length);
                stream.SetLength(4);
                stream.Flush();
                Assert.Equal(1, com.Commits);
            }
            Assert.True(com.Disposed);
            Assert.Equal("ABCD", Encoding.ASCII.GetString(com.Inner.ToArray()));
        }

        [Fact]
        public unsafe void ComStreamAloneGivesIndependentCursors()
        {
            var shared = new MemoryComStream(Text);
            var first = new ComStreamAlone(shared, null, false);
            var second = new ComStreamAlone(shared, null, false);
            var buffer = new byte[2];
            Assert.Equal(2, first.Read(buffer, 2));
            Assert.Equal("AB", Encoding.ASCII.GetString(buffer));

            fixed (byte* p = buffer)
            {
                Assert.Equal(2, ((IComStream)second).Read((IntPtr)p, 2));
                Assert.Equal("AB", Encoding.ASCII.GetString(buffer));
                Assert.Equal(2, ((IComStream)first).Read((IntPtr)p, 2));
                Assert.Equal("CD", Encoding.ASCII.GetString(buffer));
            }

            long position;
            ((IStream)second).Seek(0, 1, (IntPtr)(&position));
            Assert.Equal(2, position);
            second.Read(buffer, 2, IntPtr.Zero);
            Assert.Equal("CD", Encoding.ASCII.GetString(buffer));
            Assert.Equal(3, second.Write(Encoding.ASCII.GetBytes("xyz"), 3));
            Assert.Equal("ABCDxyzHIJ", Encoding.ASCII.GetString(shared.Inner.ToArray()));
            STATSTG stat;
            first.Stat(out stat, StatFlag.NoName);
            Assert.Equal(10, stat.cbSize);
            Assert.Equal(7, ((IComStream)first).Seek(7, SeekOrigin.Begin));
            Assert.Equal(2, first.Read(buffer, 2));
            Assert.Equal("HI", Encoding.ASCII.GetString(buffer));

            var owned = new ComStreamAlone(new MemoryComStream(Text), null, true);
            var source = (MemoryComStream)typeof(ComStreamAlone).GetField("source", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owned);
            owned.Dispose();
            Assert.True(source.Disposed);
        }

        [Fact]
        public void ComStreamHelperReadsAndCopies()
        {
            var data = LocalHttpServer.RandomBytes(200000, 6);
            var com = new MemoryComStream(data);
            Assert.Equal(200000, com.Length());
            var buffer = new byte[16];
            Assert.Equal(2, com.Read(buffer, 0, 2));
            Assert.Equal(2, com.Position());
            Assert.Equal(3, com.Read(buffer, 5, 3));
            Assert.Equal(data.Skip(2).Take(3), buffer.Skip(5).Take(3));
            Assert.True(com.CanRead() && com.CanSeek() && com.CanWrite());

            com.Seek(0, SeekOrigin.Begin);
            var copy = new MemoryStream();
            com.CopyTo(copy);
            Assert.Equal(data, copy.ToArray());

            var path = Path.Combine(LocalHttpServer.NewFolder(), "copy.bin");
            com.Seek(0, SeekOrigin.Begin);
            com.CopyTo(path, 1000);
            Assert.Equal(data, File.ReadAllBytes(path));
            Assert.Throws<ArgumentOutOfRangeException>(() => com.CopyTo(copy, 0));
            Assert.Throws<ArgumentNullException>(() => com.CopyTo((Stream)null, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => com.CopyTo(path, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => com.CopyToAsync(copy, 0));
        }

        [Fact]
        public void AsyncCopiesRunAsTasksWithProgress()
        {
            var data = LocalHttpServer.RandomBytes(300000, 7);
            var target = new MemoryStream();
            IAsyncTaskCompletedEventArgs completed = null;
            var task = new MemoryComStream(data).CopyToAsync(target, 10000, (s, e) => completed = e, "state");
            var progress = new List<int>();
            task.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            task.Start();
            Assert.True(task.Wait(10000));
            Assert.Equal(data, target.ToArray());
            Assert.Equal(100, progress.Last());
            Assert.True(progress.Count > 10);
            Assert.Equal(300000, ((AsyncCopyStreamTask)task).TotalLength);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => completed != null, 2000));
            Assert.Equal(AsyncTaskStatus.Succeeded, completed.Status);

            var path = Path.Combine(LocalHttpServer.NewFolder(), "sub", "file.bin");
            var toFile = new MemoryComStream(data).CopyToAsync(path, 50000);
            toFile.Start();
            Assert.True(toFile.Wait(10000));
            Assert.Equal(data, File.ReadAllBytes(path));
        }
    }

    public class MarshalAndHelperTests
    {
        [Fact]
        public void WstrMarshalerRoundTripsStrings()
        {
            var marshaler = WstrMarshaler.GetInstance(null);
            foreach (var text in new[] { "plain ascii", "àéîõü ñ", "a\U0001F600b", "" })
            {
                var native = marshaler.MarshalManagedToNative(text);
                Assert.Equal(Encoding.UTF32.GetByteCount(text), NativeLength(native));
                Assert.Equal(text, marshaler.MarshalNativeToManaged(native));
                marshaler.CleanUpNativeData(native);
            }
            var builder = new StringBuilder("keep");
            var pointer = marshaler.MarshalManagedToNative(builder);
            Marshal.WriteInt32(pointer, 'K');
            Assert.Equal("Keep", marshaler.MarshalNativeToManaged(pointer));
            Assert.Equal("Keep", builder.ToString());
            marshaler.CleanUpNativeData(pointer);
            Assert.Equal(IntPtr.Zero, marshaler.MarshalManagedToNative(null));
            Assert.Null(marshaler.MarshalNativeToManaged(IntPtr.Zero));
        }

        private static long NativeLength(IntPtr pointer)
        {
            long length = 0;
            while (Marshal.ReadInt32(pointer, (int)length) != 0) length += 4;
            return length;
        }

        private sealed class Disposable : IDisposable
        {
            public int Count;
            public void Dispose() { Count++; }
        }

        [Fact]
        public void DisposeComObjectReleasesDisposablesOnly()
        {
            var disposable = new Disposable();
            ComHelper.DisposeComObject(disposable);
            Assert.Equal(1, disposable.Count);
            var plain = new object();
            ComHelper.DisposeComObject(plain);
            ComHelper.DisposeComObject(null);
            Assert.True(ZALRELIN.Common.OSUtils.IsMonoCS);
        }

        [Fact]
        public void CryptoRandomNumbersStayInTheirRanges()
        {
            var values = Enumerable.Range(0, 2000).Select(i => CryptoRandomHelper.Next(int.MinValue, int.MaxValue)).ToList();
            Assert.Contains(values, v => v < 0);
            Assert.Contains(values, v => v > 0);
            Assert.All(Enumerable.Range(0, 500).Select(i => CryptoRandomHelper.Next(-5, 5)), v => Assert.InRange(v, -5, 4));
            Assert.All(Enumerable.Range(0, 500).Select(i => CryptoRandomHelper.Next(3)), v => Assert.InRange(v, 0, 2));
            Assert.All(Enumerable.Range(0, 500).Select(i => CryptoRandomHelper.NextDouble()), v => Assert.InRange(v, 0.0, 0.999999999));
            Assert.True(CryptoRandomHelper.Next() >= 0);
            Assert.Equal(7, CryptoRandomHelper.Next(7, 7));
            Assert.Equal(0, CryptoRandomHelper.Next(-1));
            var bytes = new byte[32];
            CryptoRandomHelper.GetBytes(bytes);
            Assert.Contains(bytes, b => b != 0);
        }
    }
}
