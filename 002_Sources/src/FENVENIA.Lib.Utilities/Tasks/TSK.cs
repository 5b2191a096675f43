using System;
using System.Threading;

namespace A
{
    /// <summary>
    /// The base of tasks (see <see cref="KTK"/>): a lock, the completed flag, the user state and the wait handle.
    /// </summary>
    public abstract class TSK : IAsyncResult, IDisposable
    {
        /// <summary>
        /// The lock of the task's state.
        /// </summary>
        internal readonly object I = new object();

        /// <summary>
        /// Set when the task completes (created on first use).
        /// </summary>
        internal ManualResetEvent ot;

        /// <summary>
        /// Whether the task has completed.
        /// </summary>
        internal volatile bool ou;

        /// <summary>
        /// The user state given to the task.
        /// </summary>
        protected internal object userState;

        public object AsyncState
        {
            get { return userState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (I)
                {
                    if (ot == null)
                    {
                        ot = new ManualResetEvent(ou);
                    }
                    return ot;
                }
            }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return ou; }
        }

        public void Dispose()
        {
            Z(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the task's resources.
        /// </summary>
        protected virtual void Z(bool disposing)
        {
            if (disposing && ot != null)
            {
                ot.Close();
            }
        }
    }
}
