/*
 * Extension methods let a COM IStream be used like a .NET Stream: its length and position are read
 * through Seek with pointers to stack locals, reads can land at an offset in a caller's buffer,
 * and its contents can be copied into a Stream or a file. The synchronous CopyTo overloads all
 * funnel into one validating overload, which then loops in InternalCopyTo, calling the
 * offset-aware Read until it returns zero. The asynchronous overloads fill in defaults, run the
 * same checks, and return an AsyncCopyStreamTask or AsyncCopyStreamToFile as the AsyncTask.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Syromex.Library;
namespace ZALRELIN.Device.COMStream
{
    public unsafe static class ComStreamHelper
    {
        /// <summary>
        /// 默认缓冲区大小
        /// </summary>
        public const int DefaultBufferSize = 81920;
        /// <summary>
        /// 返回字节流的数据长度
        /// </summary>
        public static long Length(this IStream This)
        {
            // Three Seeks run in order: record the current offset, jump to the end so the new
            // position written back equals the length, then seek to the saved offset from the
            // start. For a 100-byte stream at position 5, old is 5, length is 100, and the stream
            // ends at 5 again. The stream must support seeking, and taking the address of locals
            // is allowed because the class is unsafe.
            long old;
            This.Seek(0, (int)SeekOrigin.Current, (IntPtr)(&old));//保存老位置
            long length;
            This.Seek(0, (int)SeekOrigin.End, (IntPtr)(&length));
            long restored;
            This.Seek(old, (int)SeekOrigin.Begin, (IntPtr)(&restored));//恢复老位置
            return length;
        }
        /// <summary>
        /// 返回数据流位于的位置
        /// </summary>
        public static long Position(this IStream This)
        {
            long now;
            // A zero offset from the current position moves nothing, so the position written
            // through the pointer is the current one.
            This.Seek(0, (int)SeekOrigin.Current, (IntPtr)(&now));//返回数据流位于的位置
            return now;
        }
        /// <summary>
        /// 获取一个值，该值确定当前 IStream 对象是否支持读取
        /// </summary>
        public static bool CanRead(this IStream This)
        {
            // Returns true for any non-null reference without asking the stream. So in the copy
            // methods below, a null source fails the closed-stream check and throws
            // ObjectDisposedException rather than ArgumentNullException.
            return This != null;
        }
        /// <summary>
        /// 获取一个值，该值确定当前 IStream 对象是否支持写入
        /// </summary>
        public static bool CanWrite(this IStream This)
        {
            return This != null;
        }
        /// <summary>
        /// 获取一个值，该值确定当前 IStream 对象是否支持搜索
        /// </summary>
        public static bool CanSeek(this IStream This)
        {
            // Uses the same non-null test as CanRead, so CanRead, CanWrite and CanSeek agree for
            // every input.
            return This != null;
        }
        /// <summary>
        /// 从数据流中读取指定长度字节
        /// </summary>
        /// <param name="This">This</param>
        /// <param name="buffer">存放数据缓冲区</param>
        /// <param name="start">缓冲区的起始位置</param>
        /// <param name="count">要读取的字符</param>
        /// <returns></returns>
        public static int Read(this IStream This, byte[] buffer, int start, int count)
        {
            int read;
            // IStream.Read fills its array from index 0, so a zero start can read straight into
            // the caller's buffer.
            if (start == 0)
            {
                This.Read(buffer, count, (IntPtr)(&read));
                return read;
            }
            // For a nonzero start, the bytes go into a temporary array of count bytes, and only
            // the bytes actually read are copied to buffer from start onward. With start 10, count
            // 4 and 3 bytes read, only buffer[10] to buffer[12] change. A new array is allocated
            // on every such call.
            byte[] newBuffer = new byte[count];
            This.Read(newBuffer, count, (IntPtr)(&read));
            System.Buffer.BlockCopy(newBuffer, 0, buffer, start, read);
            return read;
        }
        /// <summary>
        /// 从当前数据流中读取字节并将它们写入其他流。每次只从数据流中读取较小的一部分，以避免占用过多的内存
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">当前数据流的内容将复制到的流</param>
        public static void CopyTo(this IStream This, Stream destination)
        {
            // Passes the 81920-byte default to the validating overload.
            CopyTo(This, destination, DefaultBufferSize);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destinationPath">目的路径</param>
        /// <param name="bufferSize">缓冲区大小</param>
        public static void CopyTo(this IStream This, string destinationPath, int bufferSize)
        {
            // File.Create creates or truncates the file. The using block closes it even if the
            // copy throws, leaving whatever was already written.
            using (Stream destination = File.Create(destinationPath))
            {
                CopyTo(This, destination, bufferSize);
            }
        }
        /// <summary>
        /// 从当前数据流中读取字节并将它们写入其他流。每次只从数据流中读取较小的一部分，以避免占用过多的内存
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">当前数据流的内容将复制到的流</param>
        /// <param name="bufferSize">缓冲区大小</param>
        public static void CopyTo(this IStream This, Stream destination, int bufferSize)
        {
            // The checks run in this order: buffer size, null destination, a source or destination
            // that is neither readable nor writable, then an unreadable source or an unwritable
            // destination. Only the first failing rule is reported.
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException("bufferSize", "Argument Out Of Range NeedPosNum");
            if (destination == null)
                throw new ArgumentNullException("destination");
            if (!This.CanRead() && !This.CanWrite())
                throw new ObjectDisposedException("Source", "Stream Closed");
            if (!destination.CanRead && !destination.CanWrite)
                throw new ObjectDisposedException("destination", "Stream Closed");

            if (!This.CanRead())
                throw new NotSupportedException("Not Supported Unreadable Stream");
            if (!destination.CanWrite)
                throw new NotSupportedException("Not Supported Unwritable Stream");

            InternalCopyTo(This, destination, bufferSize);
        }
        private static void InternalCopyTo(IStream sourceStream, Stream destStream, int bufferSize)
        {
            int read;
            // One buffer is allocated for each copy and reused on every pass.
            byte[] buffer = new byte[bufferSize];
            // With start 0, this call resolves to the extension Read above and reads directly into
            // buffer. Each pass writes only the count actually read, and the loop ends when a read
            // returns 0.
            while ((read = sourceStream.Read(buffer, 0, bufferSize)) > 0)
            {
                destStream.Write(buffer, 0, read);
            }
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">目的流</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, Stream destination)
        {
            return CopyToAsync(This, destination, DefaultBufferSize);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destinationPath">目的路径</param>
        /// <param name="bufferSize">缓冲区大小</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, string destinationPath, int bufferSize)
        {
            // Passes no completion handler and no user state.
            return CopyToAsync(This, destinationPath, bufferSize, null, null);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destinationPath">目的路径</param>
        /// <param name="bufferSize">缓冲区大小</param>
        /// <param name="complted">完成事件处理回调</param>
        /// <param name="userState">向回调传递数据</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, string destinationPath, int bufferSize,
            IAsyncTaskCompletedEventHandler complted, object userState)
        {
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException("bufferSize", "Argument Out Of Range NeedPosNum");
            // Only null is rejected here. The path is not opened or checked before the task object
            // is built.
            if (destinationPath == null)
                throw new ArgumentNullException("destinationPath");
            if (!This.CanRead() && !This.CanWrite())
                throw new ObjectDisposedException("Source", "Stream Closed");

            if (!This.CanRead())
                throw new NotSupportedException("Not Supported Unreadable Stream");

            // The path, buffer size, callback and state go unchanged to AsyncCopyStreamToFile,
            // which is returned as the AsyncTask.
            return new AsyncCopyStreamToFile(This, destinationPath, bufferSize, complted, userState);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">目的流</param>
        /// <param name="complted">完成事件处理回调</param>
        /// <param name="userState">向回调传递数据</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, Stream destination,
            IAsyncTaskCompletedEventHandler complted, object userState)
        {
            // Fills in the default buffer size and keeps the callback and state.
            return CopyToAsync(This, destination, DefaultBufferSize, complted, userState);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">目的流</param>
        /// <param name="bufferSize">缓冲区大小</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, Stream destination, int bufferSize)
        {
            return CopyToAsync(This, destination, bufferSize, null, null);
        }
        /// <summary>
        /// 如果复制流则保证成功复制文件流，如果复制到文件则保证写入正确的数据
        /// </summary>
        /// <param name="This">数据源</param>
        /// <param name="destination">目的流</param>
        /// <param name="bufferSize">缓冲区大小</param>
        /// <param name="complted">完成事件处理回调</param>
        /// <param name="userState">向回调传递数据</param>
        /// <returns>异步任务</returns>
        public static AsyncTask CopyToAsync(this IStream This, Stream destination, int bufferSize,
            IAsyncTaskCompletedEventHandler complted, object userState)
        {
            // Runs the same checks in the same order as the synchronous CopyTo, so invalid
            // arguments throw on the calling thread before any task object exists.
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException("bufferSize", "Argument Out Of Range NeedPosNum");
            if (destination == null)
                throw new ArgumentNullException("destination");
            if (!This.CanRead() && !This.CanWrite())
                throw new ObjectDisposedException("Source", "Stream Closed");
            if (!destination.CanRead && !destination.CanWrite)
                throw new ObjectDisposedException("destination", "Stream Closed");

            if (!This.CanRead())
                throw new NotSupportedException("Not Supported Unreadable Stream");
            if (!destination.CanWrite)
                throw new NotSupportedException("Not Supported Unwritable Stream");

            // Hands the validated stream, buffer size, callback and state to AsyncCopyStreamTask.
            return new AsyncCopyStreamTask(This, destination, bufferSize, complted, userState);
        }
    }
}
