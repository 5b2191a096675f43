using System;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace A
{
    public class RMK : ITK
    {
        protected IStream sourceStream;

        protected Stream targetStream;

        private int bufferSize;

        private long totalLength;

        private long copied;

        public RMK(IStream source, Stream target, int bufferLength)
            : this(source, target, bufferLength, null, null)
        {
        }

        public RMK(IStream source, Stream target, int bufferLength,
            ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
        {
            this.sourceStream = source;
            this.targetStream = target;
            this.bufferSize = bufferLength;
        }

        protected override bool I(object state)
        {
            bool excuted = false;

            this.totalLength = 20 << 20;

            try
            {
                if (QMK.AB(this.sourceStream))
                {
                    this.totalLength = QMK.I(this.sourceStream) - QMK.Z(this.sourceStream);
                }
                else
                {
                    this.totalLength = QMK.I(this.sourceStream);
                }
            }
            catch (Exception ex)
            {
                excuted = true;

                VPK.Z("Couldn't get actual length, using {0} on test...",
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

                while (!RB && (actualRead = QMK.I(sourceStream, data, 0, data.Length)) > 0)
                {
                    this.targetStream.Write(data, 0, actualRead);

                    copied += actualRead;

                    int newProgress = (int)((this.copied * 100) / this.totalLength);

                    if (excuted && newProgress >= 90)
                    {
                        this.totalLength += 20 << 20;

                        newProgress = (int)((this.copied * 100) / this.totalLength);
                    }

                    if (newProgress > nowProgress)
                    {
                        if (!RB) JC(newProgress, this.sourceStream);

                        nowProgress = newProgress;
                    }

                    if (!excuted && this.copied >= this.totalLength)
                    {
                        break;
                    }
                }

                if (excuted)
                {
                    if (!RB && ((KTK)this).WF)
                    {
                        this.totalLength = this.copied;

                        if (nowProgress < 100)
                        {
                            nowProgress = 100;

                            JC(nowProgress, this.sourceStream);
                        }
                    }
                }
            }

            return (copied == this.totalLength);
        }

        public long DF
        {
            get
            {
                return this.totalLength;
            }
        }

        public long VF
        {
            get
            {
                return this.copied;
            }
        }
    }
}
