using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>
    /// Implements concurrenct execution of a set of tasks.
    /// </summary>
    public class TaskSequence : AsyncTask, IMultiAsyncTask
    {
        private int completedCount;

        private List<IAsyncTask> tasks;

        private IAsyncTaskCompletedEventHandler asyncCompleted;

        private SyncItemCompletedHandler itemCompleted;

        /// <summary>
        /// Constructs a default instance
        /// </summary>
        public TaskSequence(SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            tasks = new List<IAsyncTask>();
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public TaskSequence(SyncCompletedHandler completed, IAsyncTaskCompletedEventHandler asyncCompleted, object userState)
            : this(completed, userState)
        {
            this.asyncCompleted = asyncCompleted;
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public TaskSequence(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object userState)
            : this(completed, userState)
        {
            this.itemCompleted = itemCompleted;
        }

        /// <summary>
        /// Constructs a configured instance
        /// </summary>
        public TaskSequence(SyncCompletedHandler completed, SyncCompletedHandler otherCompleted, SyncItemCompletedHandler itemCompleted, object userState)
            : this((SyncCompletedHandler)Delegate.Combine(completed, otherCompleted), userState)
        {
            this.itemCompleted = itemCompleted;
        }

        /// <summary>
        /// Adds a task to the list
        /// </summary>
        public void Add(IAsyncTask task)
        {
            if (task != null)
            {
                tasks.Add(task);
            }
        }

        /// <summary>
        /// Adds a set of task to the list
        /// </summary>
        public void Add(ICollection<IAsyncTask> tasks)
        {
            if (tasks != null)
            {
                this.tasks.AddRange(tasks);
            }
        }

        public void Clear()
        {
            tasks.Clear();
        }

        public override void Cancel()
        {
            base.Cancel();
            CancelTasks();
        }

        /// <summary>
        /// Cancels all the tasks
        /// </summary>
        public void CancelTasks()
        {
            List<IAsyncTask> items;

            base.LockCancel();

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
        protected override bool OnWork(object state)
        {
            bool result;
            int count;
            Queue<IAsyncTask> queue;
            double sharedRunCount;
            double fairTimeShare;

            result = true;

            // Get number of runners
            count = tasks.Count;

            queue = new Queue<IAsyncTask>(tasks);

            // Estimate each run count
            sharedRunCount = ProgressShare;
            fairTimeShare = 0;
            if(queue.Count>0)
            {
                fairTimeShare = sharedRunCount/queue.Count;
            }

            completedCount = 0;
            while (IsAlive && queue.Count > 0)
            {
                IAsyncTask task;

                task = queue.Dequeue();

                // Add monitor for called completion events
                task.Completed += (sender, e) => OnItemCompleted(sender, new SyncItemCompletedEventArgs(e, default(SyncItemAction)));

                ((IAsyncTaskEvents)task).AsyncCompleted += new IAsyncTaskCompletedEventHandler(OnItemAsyncCompleted);

                bool flag;

                flag = ExecuteTask(task, fairTimeShare);
                if (flag)
                    completedCount++;

                result &= flag;
            }

            return result;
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
                int count;

                count = 0;
                foreach (IAsyncTask item in tasks)
                {
                    if (item.IsFailed)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        protected virtual void OnItemAsyncCompleted(object sender, IAsyncTaskCompletedEventArgs e)
        {
            IAsyncTaskCompletedEventHandler asyncComplete;

            asyncComplete = asyncCompleted;
            if (asyncComplete != null)
            {
                asyncComplete(sender, e);
            }
        }

        protected virtual void OnItemCompleted(object sender, SyncItemCompletedEventArgs e)
        {
            SyncItemCompletedHandler syncItem;

            syncItem = itemCompleted;
            if (syncItem != null)
            {
                syncItem(sender, e);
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
