using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Device;


namespace Syromex.Library
{
    public class ParallelAsyncTaskScheduler : IParallelAsyncTaskScheduler, IAsyncTaskScheduler // QueueManager
    {
        #region Fields

        private object syncRoot = new object();

        private int maxThreadCount;
        private Queue<ISchedulableAsyncTask> waitingQueue;
        private List<ISchedulableAsyncTask> runningItems;
        private int runningCount;
        private int massTaskDepth;
        private bool isRunningNext;

        #endregion


        #region Constructors

        public ParallelAsyncTaskScheduler(int maxThreadCount)
        {
            this.maxThreadCount = maxThreadCount;
        }

        #endregion


        #region Methods

        public void CancelAll()
        {
            lock (syncRoot)
            {
                if (waitingQueue != null && waitingQueue.Count > 0)
                {
                    waitingQueue.Clear();
                }

                if (runningItems != null)
                {
                    foreach (ISchedulableAsyncTask item in runningItems)
                    {
                        item.Cancel();
                    }
                }
            }
        }

        public void Suspend()
        {
            massTaskDepth++;
        }

        public bool Resume()
        {
            massTaskDepth--;
            if (massTaskDepth == 0)
            {
                return RunNext(false);
            }
            return false;
        }

        public void CancelRunning()
        {
            lock (syncRoot)
            {
                if (runningItems != null)
                {
                    foreach (ISchedulableAsyncTask item in runningItems)
                    {
                        item.Cancel();
                    }
                }
            }
        }

        public bool Add(ISchedulableAsyncTask item)
        {
            bool result = false;

            if (!item.IsCancelled)
            {
                lock (syncRoot)
                {
                    if (item.AddToSchedule(this))
                    {
                        if (waitingQueue == null)
                        {
                            waitingQueue = new Queue<ISchedulableAsyncTask>();
                        }
                        waitingQueue.Enqueue(item);
                        result = true;
                    }
                }
            }

            return result;
        }

        public bool Remove(ISchedulableAsyncTask item)
        {
            bool result = false;

            lock (syncRoot)
            {
                if (waitingQueue != null && waitingQueue.Count > 0)
                {
                    ISchedulableAsyncTask[] items = waitingQueue.ToArray();

                    waitingQueue.Clear();

                    foreach (var queued in items)
                    {
                        if (queued != item)
                        {
                            waitingQueue.Enqueue(queued);
                        }
                    }

                    result = items.Length > waitingQueue.Count;
                }
            }

            return result;
        }

        public T Find<T>(Predicate<T> match) where T : class, ISchedulableAsyncTask
        {
            lock (syncRoot)
            {
                if (runningItems != null)
                {
                    foreach (ISchedulableAsyncTask item in runningItems)
                    {
                        T value = item as T;
                        if (match(value))
                        {
                            return value;
                        }
                    }
                }
                if (waitingQueue != null)
                {
                    foreach (ISchedulableAsyncTask item in waitingQueue)
                    {
                        T value = item as T;
                        if (match(value))
                        {
                            return value;
                        }
                    }
                }
            }

            return null;
        }

        public bool Run(ISchedulableAsyncTask item)
        {
            bool result = false;

            if (!item.IsCancelled)
            {
                lock (syncRoot)
                {
                    if (item.AddToSchedule(this))
                    {
                        if (waitingQueue == null)
                        {
                            waitingQueue = new Queue<ISchedulableAsyncTask>();
                        }
                        if (item != null && waitingQueue.Contains(item) == false)
                        {
                            waitingQueue.Enqueue(item);
                        }
                    }

                    if (massTaskDepth == 0)
                    {
                        result = RunNext(false);
                    }
                }
            }

            return result;
        }

        public bool RunNext(bool runSync)
        {
            if (isRunningNext || massTaskDepth != 0)
            {
                return false;
            }

            bool result = false;

            lock (syncRoot)
            {
                isRunningNext = true;

                try
                {
                    if (runningItems == null)
                    {
                        runningItems = new List<ISchedulableAsyncTask>();
                    }

                    runSync &= maxThreadCount == 1;

                    while (runningCount < maxThreadCount)
                    {
                        ISchedulableAsyncTask item = null;

                        if (waitingQueue != null && waitingQueue.Count > 0)
                        {
                            item = waitingQueue.Dequeue();
                        }
                        else
                        {
                            break;
                        }

                        if (item != null && item.IsCancelled == false)
                        {
                            runningItems.Add(item);
                            Interlocked.Increment(ref runningCount);

                            if (item.StartByScheduler(this, runSync))
                            {
                                if (runSync)
                                {

                                    result = true;
                                }
                            }
                            else
                            {
                                runningItems.Remove(item);
                                Interlocked.Decrement(ref runningCount);
                            }
                        }
                    }
                }
                finally
                {
                    isRunningNext = false;
                }
            }

            return result;
        }

        void IAsyncTaskScheduler.TaskCompleted(ISchedulableAsyncTask item)
        {
            lock (syncRoot)
            {
                if (runningItems != null)
                {
                    runningItems.Remove(item);
                }
                Interlocked.Decrement(ref runningCount);
            }

            RunNext(false);
        }

        #endregion


        #region Properties

        /// <summary>
        /// 0보다 크고 100보다 작은 값으로 설정합니다.
        /// </summary>
        public int MaxParallelTaskCount
        {
            get { return maxThreadCount; }
            set
            {
                if (value <= 0 || value >= 100)
                {
                    throw new ArgumentOutOfRangeException("MaxThreadCount는 0보다 크고 100보다 작은 값으로만 설정할 수 있습니다.");
                }

                if (value != maxThreadCount)
                {
                    Interlocked.Exchange(ref maxThreadCount, value);

                    RunNext(false);
                }
            }
        }

        public int CurrentThreadCount
        {
            get { return runningCount; }
        }

        #endregion
    }
}
