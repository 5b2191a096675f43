using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Implements execturion of a sequence of tasks.
    /// </summary>
    public class TUK : AsyncTask, IMultiAsyncTask
    {
        /// <summary>
        /// Specifies the the join/filter semantics in a task sequence.
        /// </summary>
        public enum SUK : int
        {
            /// <summary>
            /// Requires that all tasks to pass
            /// </summary>
            I,

            /// <summary>
            /// Succeeds only when the deciding task is the designated task
            /// </summary>
            Z,

            /// <summary>
            /// Succeeds only when the deciding task is not the designated task
            /// </summary>
            AB
        }

        private List<IAsyncTask> tasks;

        private SUK semantic;

        private IAsyncTask designatedTask;
        private IAsyncTask decidingTask;
        private object decidedResult;

        public TUK(IAsyncTask[] I, SUK Z, IAsyncTask AB, SyncCompletedHandler BB, object CB)
            : base(BB, CB)
        {
            if (I != null)
            {
                tasks = new List<IAsyncTask>(I);
            }
            else
            {
                tasks = new List<IAsyncTask>();
            }

            semantic = Z;
            designatedTask = AB;
        }

        protected override void Z(bool I)
        {
            foreach (IAsyncTask to in tasks)
            {
                to.Cancel();
            }

            tasks = null;

            base.Z(I);
        }

        public void VF(IAsyncTask I)
        {
            tasks.Add(I);
        }

        protected override bool OnWork(object I)
        {
            return BE();
        }

        public override bool BE(int I)
        {
            if (semantic == SUK.I)
            {
                bool result = WaitAll(tasks.ToArray(), I);

                if (result)
                {
                    foreach (IAsyncTask to in tasks)
                    {
                        if (!to.IsCompletedSuccessfully)
                        {
                            IsSucceeded = false;
                        }
                    }
                    YF();
                }
            }
            else
            {
                IAsyncTask fail = WaitAny(tasks.ToArray(), I);

                if (fail != null)
                {
                    decidingTask = fail;

                    bool success = fail.IsCompletedSuccessfully;

                    if (designatedTask != null)
                    {
                        if (semantic == SUK.Z)
                        {
                            success &= ReferenceEquals(fail, designatedTask);
                        }
                        else
                        {
                            success &= !ReferenceEquals(fail, designatedTask);
                        }
                    }

                    if (fail != null)
                    {
                        IAsyncTaskCompletedEventArgs res;

                        res = fail.WaitResult(-1);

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
                    if (I == -1)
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

        public override object DB
        {
            get
            {
                if (decidingTask != null)
                    return decidedResult;
                else
                    return base.DB;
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
