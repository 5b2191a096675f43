using System.Collections.Generic;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>
    /// Implements execturion of a sequence of tasks.
    /// </summary>
    public class TaskJoin : AsyncTask, IMultiAsyncTask
    {
        /// <summary>
        /// Specifies the the join/filter semantics in a task sequence.
        /// </summary>
        public enum JoinSemantic : int
        {
            /// <summary>
            /// Requires that all tasks to pass
            /// </summary>
            All,

            /// <summary>
            /// Succeeds only when the deciding task is the designated task
            /// </summary>
            Designated,

            /// <summary>
            /// Succeeds only when the deciding task is not the designated task
            /// </summary>
            NotDesignated
        }

        private List<IAsyncTask> tasks;

        private JoinSemantic semantic;

        private IAsyncTask designatedTask;
        private IAsyncTask decidingTask;
        private object decidedResult;

        public TaskJoin(IAsyncTask[] tasks, JoinSemantic semantic, IAsyncTask designatedTask, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            if (tasks != null)
            {
                this.tasks = new List<IAsyncTask>(tasks);
            }
            else
            {
                this.tasks = new List<IAsyncTask>();
            }

            this.semantic = semantic;
            this.designatedTask = designatedTask;
        }

        protected override void Dispose(bool disposing)
        {
            foreach (IAsyncTask task in tasks)
            {
                task.Cancel();
            }

            tasks = null;

            base.Dispose(disposing);
        }

        public void Add(IAsyncTask task)
        {
            tasks.Add(task);
        }

        protected override bool OnWork(object state)
        {
            return Wait();
        }

        public override bool Wait(int ms)
        {
            if (semantic == JoinSemantic.All)
            {
                bool result = WaitAll(tasks.ToArray(), ms);

                if (result)
                {
                    foreach (IAsyncTask task in tasks)
                    {
                        if (!task.IsCompletedSuccessfully)
                        {
                            IsSucceeded = false;
                        }
                    }
                    Finish();
                }
            }
            else
            {
                IAsyncTask first = WaitAny(tasks.ToArray(), ms);

                if (first != null)
                {
                    decidingTask = first;

                    bool success = first.IsCompletedSuccessfully;

                    if (designatedTask != null)
                    {
                        if (semantic == JoinSemantic.Designated)
                        {
                            success &= ReferenceEquals(first, designatedTask);
                        }
                        else
                        {
                            success &= !ReferenceEquals(first, designatedTask);
                        }
                    }

                    if (first != null)
                    {
                        IAsyncTaskCompletedEventArgs res;

                        res = first.WaitResult(-1);

                        if (!success)
                        {
                            if (res != null)
                            {
                                errorText = res.ErrorText;
                                errorCode = res.ErrorCode;
                                error = res.Error;
                            }
                        }
                        else
                        {
                            if (!res.Cancelled)
                                decidedResult = res.Result;
                        }
                    }

                    DoComplete(success);
                }
                else
                {
                    if (ms == -1)
                    {
                        DoComplete(false);
                    }
                }
            }

            return IsCompletedSuccessfully;
        }

        /// <summary>
        /// Gets a collection of the enclosed tasks
        /// </summary>
        public ICollection<IAsyncTask> Tasks
        {
            get
            {
                return tasks;
            }
        }

        public override object Result
        {
            get
            {
                if (decidingTask != null)
                    return decidedResult;
                else
                    return base.Result;
            }
        }

        public int SucceededCount
        {
            get
            {
                return -1;
            }
        }

        public int FailuredCount
        {
            get
            {
                return -1;
            }
        }
    }
}
