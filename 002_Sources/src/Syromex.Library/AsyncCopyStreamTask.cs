using System;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.COMStream;

namespace Syromex.Library
{
    public class AsyncCopyStreamTask : AsyncTask
    {
        protected IStream sourceStream;

        protected Stream targetStream;

        private int bufferSize;

        private long totalLength;

        private long copied;

        public AsyncCopyStreamTask(IStream source, Stream target, int bufferLength)
            : this(source, target, bufferLength, null, null)
        {
        }

        public AsyncCopyStreamTask(IStream source, Stream target, int bufferLength,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
            : base(null, state)
        {
            if (completed != null) AsyncCompleted += completed;
            this.sourceStream = source;
            this.targetStream = target;
            this.bufferSize = bufferLength;
        }

        protected override bool OnWork(object state)
        {
            bool executed = false;

            this.totalLength = 20 << 20;

            try
            {
                if (ComStreamHelper.CanSeek(this.sourceStream))
                {
                    this.totalLength = ComStreamHelper.Length(this.sourceStream) - ComStreamHelper.Position(this.sourceStream);
                }
                else
                {
                    this.totalLength = ComStreamHelper.Length(this.sourceStream);
                }
            }
            catch (Exception ex)
            {
                executed = true;

                Tracer.TraceError("Couldn't get actual length, using {0} on test...",
                    ex);
            }

            copied = 0L;

            if (this.totalLength > 0)
            {
                int actualRead;

                int nowProgress = 0;

                if (bufferSize > this.totalLength)
                {
                    this.bufferSize = Math.Max(4 << 10, (int)this.totalLength);
                }

                byte[] data = new byte[bufferSize];

                while (!IsCancelled && (actualRead = ComStreamHelper.Read(sourceStream, data, 0, data.Length)) > 0)
                {
                    this.targetStream.Write(data, 0, actualRead);

                    copied += actualRead;

                    int newProgress = (int)((this.copied * 100) / this.totalLength);

                    if (executed && newProgress >= 90)
                    {
                        this.totalLength += 20 << 20;

                        newProgress = (int)((this.copied * 100) / this.totalLength);
                    }

                    if (newProgress > nowProgress)
                    {
                        if (!IsCancelled) OnProgress(newProgress, this.sourceStream);

                        nowProgress = newProgress;
                    }

                    if (!executed && this.copied >= this.totalLength)
                    {
                        break;
                    }
                }

                if (executed)
                {
                    if (!IsCancelled && IsSucceeded)
                    {
                        this.totalLength = this.copied;

                        if (nowProgress < 100)
                        {
                            nowProgress = 100;

                            OnProgress(nowProgress, this.sourceStream);
                        }
                    }
                }
            }

            return (copied == this.totalLength);
        }

        public long TotalLength
        {
            get
            {
                return this.totalLength;
            }
        }

        public long CopiedLength
        {
            get
            {
                return this.copied;
            }
        }
    }
}
