using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Implements concurrenct execution of a set of tasks.
    /// </summary>
    public class RUK : AsyncTask, IMultiAsyncTask
    {
        private int completedCount;

        private List<IAsyncTask> tasks;

        private IAsyncTaskCompletedEventHandler asyncCompleted;

        private SyncItemCompletedHandler itemCompleted;

        /// <summary>
        /// Constructs a default instance
        /// </summary>
        public RUK(SyncCompletedHandler I, object Z)
            : base(I, Z)
        {
            tasks = new List<IAsyncTask>();
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public RUK(SyncCompletedHandler I, IAsyncTaskCompletedEventHandler Z, object AB)
            : this(I, AB)
        {
            asyncCompleted = Z;
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public RUK(SyncCompletedHandler I, SyncItemCompletedHandler Z, object AB)
            : this(I, AB)
        {
            itemCompleted = Z;
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public RUK(SyncCompletedHandler I, SyncCompletedHandler Z, SyncItemCompletedHandler AB, object BB)
            : this((SyncCompletedHandler)Delegate.Combine(I, Z), BB)
        {
            itemCompleted = AB;
        }

        /// <summary>
        /// Adds a task to the list
        /// </summary>
        public void VF(IAsyncTask I)
        {
            if (I != null)
            {
                tasks.Add(I);
            }
        }

        /// <summary>
        /// Adds a set of task to the list
        /// </summary>
        public void VF(ICollection<IAsyncTask> I)
        {
            if (I != null)
            {
                tasks.AddRange(I);
            }
        }

        public void VF()
        {
            tasks.Clear();
        }

        public override void Cancel()
        {
            base.Cancel();
            WF();
        }

        /// <summary>
        /// Cancels all the tasks
        /// </summary>
        public void WF()
        {
            List<IAsyncTask> items;

            base.VF();

            items = tasks;
            if (items != null)
            {
                foreach (IAsyncTask item in items)
                {
                    item.Cancel();
                }
            }
        }

        /// <summary>
        /// Runs the set of tasks
        /// </summary>
        protected override bool OnWork(object I)
        {
            bool x;
            int l;
            Queue<IAsyncTask> queue;
            double sharedRunCount;
            double fairTimeShare;

            x = true;

            // Get number of runners
            l = tasks.Count;

            queue = new Queue<IAsyncTask>(tasks);

            // Estimate each run count
            sharedRunCount = ProgressShare;
            fairTimeShare = 0;
            if(queue.Count>0)
            {
                fairTimeShare = sharedRunCount/queue.Count;
            }

            completedCount = 0;
            while (AE && queue.Count > 0)
            {
                IAsyncTask to;

                to = queue.Dequeue();

                // Add monitor for called completion events
                to.Completed += (sender, e) => UF(sender, new SyncItemCompletedEventArgs(e, default(SyncItemAction)));

                ((IAsyncTaskEvents)to).AsyncCompleted += new IAsyncTaskCompletedEventHandler(UF);

                bool flag;

                flag = ExecuteTask(to, fairTimeShare);
                if (flag)
                    completedCount++;

                x &= flag;
            }

            return x;
        }

        /// <summary>
        /// Gets the tasks
        /// </summary>
        public ICollection<IAsyncTask> Tasks
        {
            get
            {
                return tasks;
            }
        }

        /// <summary>
        /// Gets the count of tasks that are currently running
        /// </summary>
        /// <remarks>
        /// Iterative approximation
        /// </remarks>
        public int FailuredCount
        {
            get
            {
                int ir;

                ir = 0;
                foreach (IAsyncTask item in tasks)
                {
                    if (item.IsFailed)
                    {
                        ir++;
                    }
                }

                return ir;
            }
        }

        protected virtual void UF(object I, IAsyncTaskCompletedEventArgs Z)
        {
            IAsyncTaskCompletedEventHandler asyncComplete;

            asyncComplete = asyncCompleted;
            if (asyncComplete != null)
            {
                asyncComplete(I, Z);
            }
        }

        protected virtual void UF(object I, SyncItemCompletedEventArgs Z)
        {
            SyncItemCompletedHandler syncItem;

            syncItem = itemCompleted;
            if (syncItem != null)
            {
                syncItem(I, Z);
            }
        }

        /// <summary>
        /// Gets the number of task currently complete
        /// </summary>
        public int SucceededCount
        {
            get
            {
                return completedCount;
            }
            protected set
            {
                completedCount = value;
            }
        }
    }
}
