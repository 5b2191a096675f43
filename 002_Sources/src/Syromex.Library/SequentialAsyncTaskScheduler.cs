using System;
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Device;

namespace Syromex.Library
{
    public class SequentialAsyncTaskScheduler : IAsyncTaskScheduler
    {
        private Queue<ISchedulableAsyncTask> queue;
        private ISchedulableAsyncTask current;
        private object sync = new Object();
        private volatile int suspendCount = 0;
        private volatile bool executing = false; // Set while a task is being executed
        private volatile bool scheduled = false; // Set while an execution is queued

        public SequentialAsyncTaskScheduler()
        {
        }

        #region IAsyncTaskScheduler Members

        public void CancelAll()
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

        public void Suspend()
        {
            suspendCount++;
        }

        public bool Resume()
        {
            suspendCount--;

            return suspendCount == 0 && RunNext(false);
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
        public bool Add(ISchedulableAsyncTask task)
        {
            bool queued;

            queued = false;
            if (!task.IsCancelled)
            {
                lock (sync)
                {
                    // If the task rejects our attempt
                    // to claim it then it is treating
                    // us directly as a thread, so
                    // bail out.
                    if (task.AddToSchedule(this))
                    {
                        if (queue == null)
                        {
                            queue = new Queue<ISchedulableAsyncTask>();
                        }

                        queue.Enqueue(task);
                        queued = true;
                    }
                }
            }

            return queued;
        }

        /// <summary>
        /// Remove required task from queue
        /// </summary>
        public bool Remove(ISchedulableAsyncTask task)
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

                        foreach (ISchedulableAsyncTask item in items)
                        {
                            if (item != task)
                                queue.Enqueue(item);
                        }

                        removed = items.Length > queue.Count;
                    }
                }
            }

            return removed;
        }

        public T Find<T>(Predicate<T> match) where T : class, ISchedulableAsyncTask
        {
            lock (sync)
            {
                T result;

                result = current as T;
                if (result != null)
                {
                    if (match(result))
                        return result;
                }

                if (queue != null)
                {
                    foreach (ISchedulableAsyncTask item in queue)
                    {
                        result = item as T;
                        if (result != null && match(result))
                            return result;
                    }
                }
            }

            return null;
        }

        public bool Run(ISchedulableAsyncTask task)
        {
            bool queued;

            queued = this.Add(task);
            if (queued)
            {
                if (suspendCount == 0)
                    RunNext(false);
            }

            return queued;
        }

        /// <summary>
        /// Post event to try to kick off the processing of the queue, if needed.
        /// </summary>
        private void Schedule(bool runSync)
        {
            lock (sync)
            {
                if (!scheduled && !executing && suspendCount == 0)
                {
                    scheduled = true;

                    ThreadPool.QueueUserWorkItem(RunQueue, runSync);
                }
            }
        }

        /// <summary>
        /// Asynchronous execution of queued tasks
        /// </summary>
        private void RunQueue(object state)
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
                    ISchedulableAsyncTask item;

                    item = null;
                    lock (sync)
                    {
                        if (queue != null && queue.Count > 0)
                        {
                            item = queue.Dequeue();
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (item != null)
                    {
                        if (!item.IsCancelled)
                        {
                            lock (sync)
                            {
                                current = item;
                            }

                            item.StartByScheduler(this, true);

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
        public bool RunNext(bool runSync)
        {
            bool queued;

            lock (sync)
            {
                queued = queue != null && queue.Count > 0;
            }

            if (queued)
            {
                if (runSync)
                {
                    RunQueue(null);
                }
                else
                {
                    Schedule(runSync);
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
        public void TaskCompleted(ISchedulableAsyncTask task)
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
