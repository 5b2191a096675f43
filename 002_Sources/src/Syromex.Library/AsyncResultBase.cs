using System;
using System.Threading;

namespace Syromex.Library
{
    /// <summary>
    /// The base of tasks (see <see cref="AsyncTaskBase"/>): a lock, the completed flag, the user state and the wait handle.
    /// </summary>
    public abstract class AsyncResultBase : IAsyncResult, IDisposable
    {
        /// <summary>
        /// The lock of the task's state.
        /// </summary>
        internal readonly object syncRoot = new object();

        /// <summary>
        /// Set when the task completes (created on first use).
        /// </summary>
        internal ManualResetEvent completedEvent;

        /// <summary>
        /// Whether the task has completed.
        /// </summary>
        internal volatile bool completed;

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
                lock (syncRoot)
                {
                    if (completedEvent == null)
                    {
                        completedEvent = new ManualResetEvent(completed);
                    }
                    return completedEvent;
                }
            }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the task's resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && completedEvent != null)
            {
                completedEvent.Close();
            }
        }
    }
}
