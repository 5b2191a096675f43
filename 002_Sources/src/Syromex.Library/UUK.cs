using System.ComponentModel;
using VirtualFS;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>
    /// Asynchronous file access operation
    /// </summary>
    public class UUK : AsyncTask
    {
        /// <summary>
        /// Underlying stream
        /// </summary>
        private ProcessWaitHandle stream;

        /// <summary>
        /// Read or write access
        /// </summary>
        private ProcessWaitMode access;

        /// <summary>
        /// Constructs a transfer task.
        /// </summary>
        /// <param name="I">Underlying stream</param>
        /// <param name="Z">Read or write access</param>
        public UUK(ProcessWaitHandle I, ProcessWaitMode Z)
        {
            stream = I;
            access = Z;
        }
        /// <summary>
        /// Constructs a transfer task.
        /// </summary>
        /// <param name="I">Underlying stream</param>
        /// <param name="Z">Read or write access</param>
        /// <param name="AB">User event that is raised when operation completes.</param>
        /// <param name="BB">User value returned as part of SyncEventArgs({0})</param>
        public UUK(ProcessWaitHandle I, ProcessWaitMode Z, SyncCompletedHandler AB, object BB)
            : base(AB, BB)
        {
            stream = I;
            access = Z;
        }
        protected override void Dispose(bool I)
        {
            base.Dispose(I);

            // Close the underlying strams
            stream.Close();
        }
        protected override bool I(object I)
        {
            switch (access)
            {
                case ProcessWaitMode.WaitForExit: // read
                    stream.Wait();
                    int err = stream.I;
                    if (err != 0)
                    {
                        qf = new Win32Exception(err);
                        ErrorCode = err;
                        CB = qf.Message;
                    }
                    return err == 0;
                case ProcessWaitMode.NoWait: //write
                    return stream.WaitForExit();
            }

            // Bad operation
            return stream != null;
        }
    }
}
