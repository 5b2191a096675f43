using System;
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Device;

namespace A
{
    public class VUK : IAsyncTaskScheduler
    {
        private Queue<ISchedulableAsyncTask> queue;
        private ISchedulableAsyncTask current;
        private object sync = new Object();
        private volatile int suspendCount = 0;
        private volatile bool executing = false; // Set while a task is being executed
        private volatile bool scheduled = false; // Set while an execution is queued

        public VUK()
        {
        }

        #region IAsyncTaskScheduler Members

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
                    current.Cancel();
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

        public void CancelCurrent()
        {
            lock (sync)
            {
                if (current != null)
                {
                    current.Cancel();
                }
            }
        }

        #endregion

        /// <summary>
        /// Add required task to queue
        /// </summary>
        public bool Add(ISchedulableAsyncTask I)
        {
            bool queued;

            queued = false;
            if (!I.IsCancelled)
            {
                lock (sync)
                {
                    // If the task rejects our attempt
                    // to claim it then it is treating
                    // us directly as a thread, so
                    // bail out.
                    if (I.AddToSchedule(this))
                    {
                        if (queue == null)
                        {
                            queue = new Queue<ISchedulableAsyncTask>();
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
        public bool Remove(ISchedulableAsyncTask I)
        {
            bool removed;
            ISchedulableAsyncTask[] items;

            removed = false;
            lock (sync)
            {
                if (queue != null)
                {
                    if (queue.Count > 0)
                    {
                        items = queue.ToArray();
                        queue.Clear();

                        foreach (ISchedulableAsyncTask to in items)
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

        public I Find<I>(Predicate<I> x) where I : class, ISchedulableAsyncTask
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
                    foreach (ISchedulableAsyncTask to in queue)
                    {
                        result = to as I;
                        if (result != null && x(result))
                            return result;
                    }
                }
            }

            return (I)null;
        }

        public bool Run(ISchedulableAsyncTask I)
        {
            bool queued;

            queued = this.Add(I);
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
        private void Schedule(bool I)
        {
            lock (sync)
            {
                if (!scheduled && !executing && suspendCount == 0)
                {
                    scheduled = true;

                    ThreadPool.QueueUserWorkItem(RunQueue, I);
                }
            }
        }

        /// <summary>
        /// Asynchronous execution of queued tasks
        /// </summary>
        private void RunQueue(object I)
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
                    ISchedulableAsyncTask to;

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
                        if (!to.IsCancelled)
                        {
                            lock (sync)
                            {
                                current = to;
                            }

                            to.StartByScheduler(this, true);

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
                    RunQueue(null);
                }
                else
                {
                    Schedule(I);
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
        public void TaskCompleted(ISchedulableAsyncTask I)
        {
            RunQueue(null);
        }

        public ISchedulableAsyncTask CurrentTask
        {
            get
            {
                return current;
            }
        }
    }
}
