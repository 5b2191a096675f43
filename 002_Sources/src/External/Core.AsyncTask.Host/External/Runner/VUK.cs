using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
    public class VUK : HGK
    {
        private Queue<GGK> queue;
        private GGK current;
        private object sync = new Object();
        private volatile int suspendCount = 0;
        private volatile bool executing = false; // Set while a task is being executed
        private volatile bool scheduled = false; // Set while an execution is queued

        public VUK()
        {
        }

        #region HGK Members

        public void AB()
        {
            lock (sync)
            {
                if (queue != null)
                {
                    if (queue.Count > 0)
                    {
                        queue.Clear();
                    }
                }

                if (current != null)
                {
                    current.AB();
                }
            }
        }

        public void BB()
        {
            suspendCount++;
        }

        public bool CB()
        {
            suspendCount--;

            return suspendCount == 0 && EB(false);
        }

        public void IB()
        {
            lock (sync)
            {
                if (current != null)
                {
                    current.AB();
                }
            }
        }

        #endregion

        /// <summary>
        /// Add required task to queue
        /// </summary>
        public bool I(GGK I)
        {
            bool queued;

            queued = false;
            if (!I.RB)
            {
                lock (sync)
                {
                    // If the task rejects our attempt
                    // to claim it then it is treating
                    // us directly as a thread, so
                    // bail out.
                    if (I.PE(this))
                    {
                        if (queue == null)
                        {
                            queue = new Queue<GGK>();
                        }

                        queue.Enqueue(I);
                        queued = true;
                    }
                }
            }

            return queued;
        }

        /// <summary>
        /// Remove required task from queue
        /// </summary>
        public bool Z(GGK I)
        {
            bool removed;
            GGK[] items;

            removed = false;
            lock (sync)
            {
                if (queue != null)
                {
                    if (queue.Count > 0)
                    {
                        items = queue.ToArray();
                        queue.Clear();

                        foreach (GGK to in items)
                        {
                            if (to != I)
                                queue.Enqueue(to);
                        }

                        removed = items.Length > queue.Count;
                    }
                }
            }

            return removed;
        }

        public I IB<I>(Predicate<I> x) where I : class, GGK
        {
            lock (sync)
            {
                I result;

                result = current as I;
                if (result != null)
                {
                    if (x(result))
                        return result;
                }

                if (queue != null)
                {
                    foreach (GGK to in queue)
                    {
                        result = to as I;
                        if (x(result))
                            return result;
                    }
                }
            }

            return (I)null;
        }

        public bool DB(GGK I)
        {
            bool queued;

            queued = this.I(I);
            if (queued)
            {
                if (suspendCount == 0)
                    EB(false);
            }

            return queued;
        }

        /// <summary>
        /// Post event to try to kick off the processing of the queue, if needed.
        /// </summary>
        private void IB(bool I)
        {
            lock (sync)
            {
                if (!scheduled && !executing && suspendCount == 0)
                {
                    scheduled = true;

                    ThreadPool.QueueUserWorkItem(IB, I);
                }
            }
        }

        /// <summary>
        /// Asynchronous execution of queued tasks
        /// </summary>
        private void IB(object I)
        {
            lock (sync)
            {
                scheduled = false;
                if (suspendCount != 0)
                {
                    // Cannot run at the mo
                    return;
                }

                if (executing)
                {
                    // Current task is completing so let it
                    if (current == null || !current.IsCompleted)
                    {
                        return;
                    }
                }

                executing = true;
            }

            // Execute until no more
            try
            {
                do
                {
                    GGK to;

                    to = null;
                    lock (sync)
                    {
                        if (queue != null && queue.Count > 0)
                        {
                            to = queue.Dequeue();
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (to != null)
                    {
                        if (!to.RB)
                        {
                            lock (sync)
                            {
                                current = to;
                            }

                            to.QE(this, true);

                            lock (sync)
                            {
                                current = null;
                            }
                        }
                    }

                }
                while (true);
            }
            finally
            {
                lock (sync)
                {
                    executing = false;
                }
            }
        }

        /// <summary>
        /// Causes one queued task to execute, if any is queued.
        /// </summary>
        /// <remarks>
        /// Queues the execution of the first task.
        /// </remarks>
        public bool EB(bool I)
        {
            bool queued;

            lock (sync)
            {
                queued = queue != null && queue.Count > 0;
            }

            if (queued)
            {
                if (I)
                {
                    IB(MXK.I);
                }
                else
                {
                    IB(I);
                }
            }

            return queued;
        }

        /// <summary>
        /// Causes one queued task to execute, if any is queued.
        /// </summary>
        /// <remarks>
        /// Queues the execution of the first task.
        /// </remarks>
        public void FB(GGK I)
        {
            IB(MXK.I);
        }

        public GGK IB
        {
            get
            {
                return current;
            }
        }
    }
}
