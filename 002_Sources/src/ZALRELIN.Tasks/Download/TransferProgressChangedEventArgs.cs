using System;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Progress of a file transfer.
    /// </summary>
    public class TransferProgressChangedEventArgs : CancelableProgressChangedEventArgs
    {
        private long transferredLength;
        private long totalLength;
        private double speed;
        private TimeSpan elapsedTime;
        private TimeSpan remainingTime;

        public TransferProgressChangedEventArgs(long transferredLength, long totalLength, double speed, double percent,
            TimeSpan elapsedTime, TimeSpan remainingTime, object userState)
            : base(percent, userState)
        {
            this.transferredLength = transferredLength;
            this.totalLength = totalLength;
            this.speed = speed;
            this.elapsedTime = elapsedTime;
            this.remainingTime = remainingTime;
        }

        public long TransferredLength
        {
            get { return transferredLength; }
        }

        public long TotalLength
        {
            get { return totalLength; }
        }

        public double Speed
        {
            get { return speed; }
        }

        public TimeSpan ElapsedTime
        {
            get { return elapsedTime; }
        }

        public TimeSpan RemainingTime
        {
            get { return remainingTime; }
        }
    }
}
