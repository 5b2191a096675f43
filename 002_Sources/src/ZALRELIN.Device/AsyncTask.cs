/*
 * Runs a unit of work on a background thread and reports when it completes, either by queuing it
 * on the thread pool itself or by handing it to an IAsyncTaskScheduler it was added to. Start sets
 * the task to Waiting and queues Execute, or passes the task to the scheduler, which later calls
 * StartByScheduler. Execute marks the task Running, raises Executing, runs OnWork and completes
 * it, and Finish then wakes waiters and reports back to the scheduler. State changes are guarded
 * by syncRoot, whose Monitor pulses let Start wait for the Running state. ExecuteTask nests
 * another task inside this one's progress and error, and the event-args classes carry completion,
 * progress and read-line data.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;
/*----------------------------------------------------------------*/
using Syromex.Library;
using ZALRELIN.Common;
/*----------------------------------------------------------------*/
namespace ZALRELIN.Device
{
    public delegate bool AsyncTaskExecutionHandler(IAsyncTaskExecution sender, object userState);
    public enum AsyncTaskState
    {
        None = 0,
        Waiting = 0x0000001,
        Starting = 0x0000002,
        Working = 0x0000003,
        Completed = 0x0000004,
        End = 0x0000005,
    }
    [Serializable]
    public delegate void CancelableProgressChangedEventHandler(object sender, CancelableProgressChangedEventArgs e);
    [Serializable]
    public delegate void IAsyncTaskCompletedEventHandler(object sender, IAsyncTaskCompletedEventArgs e);
    [Serializable]
    public delegate void AsyncTaskReadLineEventHandler(object sender, AsyncTaskReadLineEventArgs e);

    /// <summary>
    /// An asynchronous task: its work (OnWork) runs on the thread pool, or through the scheduler that holds it.
    /// </summary>
    public class AsyncTask : AsyncTaskBase, ISchedulableAsyncTask
    {
        /// <summary>
        /// Set by AddToSchedule; once set, Start hands the task to this scheduler instead of the
        /// thread pool, and a different scheduler is refused.
        /// </summary>
        private IAsyncTaskScheduler scheduler;
        /// <summary>
        /// True from StartByScheduler until Finish; while set, Start does not queue the task again,
        /// and Finish knows it must report completion to the scheduler.
        /// </summary>
        private bool startedByScheduler;
        /// <summary>
        /// Only the private constructor sets this, through NewTask; when it is null, OnWork returns
        /// IsSucceeded unless a subclass overrides it.
        /// </summary>
        private ZALRELIN.Utilities.TaskUserStateHandler worker;
        /// <summary>
        /// Raised on the working thread after the state becomes Running and before OnWork runs.
        /// </summary>
        private EventHandler executing;

        /// <summary>
        /// When the work started.
        /// </summary>
        protected DateTime startTime;

        public AsyncTask()
        {
        }

        public AsyncTask(SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
        }

        private AsyncTask(string key, ZALRELIN.Utilities.TaskUserStateHandler worker, SyncCompletedHandler completed, object userState)
            : base(key, completed, userState)
        {
            this.worker = worker;
        }

        /// <summary>
        /// Makes a task whose work is a worker called with two arguments.
        /// </summary>
        public static AsyncTask NewTask<T1, T2>(string name, ZALRELIN.Utilities.TaskPredicate<T1, T2> worker, T1 arg1, T2 arg2,
            SyncCompletedHandler completed, object userState)
        {
            // The lambda captures arg1 and arg2 and ignores the state that Execute passes, which
            // is the task's userState.
            return new AsyncTask(name, (task, state) => worker(task, arg1, arg2), completed, userState);
        }

        /// <summary>
        /// Waits until every task has completed.
        /// </summary>
        /// <returns>False if the time ran out first.</returns>
        public static bool WaitAll(IAsyncTask[] tasks, int ms)
        {
            // All waits share one deadline, so the total time stays within ms: with ms = 1000 and
            // a first task that takes 700 ms, the second task gets 300 ms. A negative ms waits
            // forever (-1), and an empty array returns true.
            int end = Environment.TickCount + ms;
            foreach (IAsyncTask task in tasks)
            {
                if (!task.AsyncWaitHandle.WaitOne(ms < 0 ? -1 : Math.Max(0, end - Environment.TickCount)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Waits until one of the tasks has completed.
        /// </summary>
        /// <returns>The first task to complete, or null if the time ran out first.</returns>
        public static IAsyncTask WaitAny(IAsyncTask[] tasks, int ms)
        {
            // WaitHandle.WaitAny does not accept an empty array, so this case returns null first.
            if (tasks.Length == 0)
            {
                return null;
            }
            // If several tasks are already signalled, WaitAny returns the lowest index among them.
            int index = WaitHandle.WaitAny(Array.ConvertAll(tasks, task => task.AsyncWaitHandle), ms);
            return index == WaitHandle.WaitTimeout ? null : tasks[index];
        }

        /// <summary>
        /// The work of the task; the default runs the task's worker, or keeps the task's status.
        /// </summary>
        /// <returns>If the work succeeded.</returns>
        protected virtual bool OnWork(object state)
        {
            // The state is the userState passed by Execute; an exception thrown here completes the
            // task as failed with that exception.
            return worker == null ? IsSucceeded : worker(this, state);
        }

        /// <summary>
        /// The share of the progress still to be made.
        /// </summary>
        protected double ProgressShare
        {
            // With Progress at 40 this is 60, the part that ExecuteTask(IAsyncTask) gives to a
            // child task.
            get { return 100 - Progress; }
        }

        public IAsyncTaskScheduler Scheduler
        {
            get { return scheduler; }
        }

        public event EventHandler Executing
        {
            add { executing += value; }
            remove { executing -= value; }
        }

        /// <summary>
        /// Starts the task.
        /// </summary>
        public void Start()
        {
            Start(ExpectTaskState.Start);
        }

        /// <summary>
        /// Starts the task and returns once it has reached the expected state.
        /// </summary>
        public IAsyncTask Start(ExpectTaskState expected)
        {
            // The scheduler is read under the lock but called after it is released, so scheduler
            // code never runs while syncRoot is held.
            IAsyncTaskScheduler current = null;
            lock (syncRoot)
            {
                // A completed task is reset so that Start runs it again.
                if (IsCompleted)
                {
                    Reset();
                }
                if (State != AsyncTaskRunState.Running && !startedByScheduler)
                {
                    current = scheduler;
                    // Without a scheduler, the Waiting state stops a second Start from queueing
                    // Execute twice before the first run begins.
                    if (current == null && State != AsyncTaskRunState.Waiting)
                    {
                        State = AsyncTaskRunState.Waiting;
                        ThreadPool.QueueUserWorkItem(Execute);
                    }
                }
            }
            if (current != null)
            {
                current.Run(this);
            }
            // Start(ExpectTaskState.Start) returns at once; Running blocks until Execute pulses
            // after setting Running, or until Finish pulses on completion. The loop also absorbs
            // wake-ups that arrive while the task is still Waiting.
            if (expected == ExpectTaskState.Running)
            {
                lock (syncRoot)
                {
                    while (State == AsyncTaskRunState.Waiting && !IsCompleted)
                    {
                        Monitor.Wait(syncRoot);
                    }
                }
            }
            return this;
        }

        public bool AddToSchedule(IAsyncTaskScheduler scheduler)
        {
            lock (syncRoot)
            {
                // The same scheduler may add the task again, but not while it runs; a completed
                // task is reset and marked Waiting.
                if ((this.scheduler != null && this.scheduler != scheduler) || State == AsyncTaskRunState.Running)
                {
                    return false;
                }
                if (IsCompleted)
                {
                    Reset();
                }
                this.scheduler = scheduler;
                State = AsyncTaskRunState.Waiting;
                return true;
            }
        }

        public bool StartByScheduler(IAsyncTaskScheduler scheduler, bool synchronous)
        {
            // Refuses if the caller is not the task's scheduler, or if the task is cancelled or
            // already completed.
            if (scheduler != this.scheduler || IsCancelled || IsCompleted)
            {
                return false;
            }
            startedByScheduler = true;
            // Synchronous runs the whole work on the scheduler's thread and returns after it has
            // completed.
            if (synchronous)
            {
                Execute(null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(Execute);
            }
            return true;
        }

        /// <summary>
        /// Runs another task within this one and waits for it: its progress fills the given share of this task's progress,
        /// cancelling this task cancels it, and its error becomes this task's error.
        /// </summary>
        /// <returns>If the other task succeeded.</returns>
        public bool ExecuteTask(IAsyncTask task, double share)
        {
            // The child's percentage is scaled into this task's progress: with start 20, share 50
            // and the child at 60%, this task reports 20 + 30 = 50.
            int start = Progress;
            IAsyncTaskCompletedEventArgs result = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                SyncCompletedHandler completed = (sender, e) => { result = e; done.Set(); };
                ProgressChangedEventHandler progressed = (sender, e) => OnProgress(start + (int)(e.ProgressPercentage * share / 100));
                // Both handlers are attached before the child is started, so no progress or
                // completion event is missed. Only an AsyncTask still in the Created state is
                // started here; any other task must already be running or be started by the
                // caller.
                task.ProgressChanged += progressed;
                task.Completed += completed;
                AsyncTask child = task as AsyncTask;
                if (child != null && child.State == AsyncTaskRunState.Created)
                {
                    child.Start();
                }
                // Polls every 100 ms so that cancelling this task is passed on to the child;
                // Cancel may be called repeatedly until the child completes.
                while (!done.WaitOne(100))
                {
                    if (IsCancelled)
                    {
                        task.Cancel();
                    }
                }
                task.Completed -= completed;
                task.ProgressChanged -= progressed;
            }
            // Progress is brought up to the end of the share, rounded up: start 20 and share 33.3
            // give 54.
            if (Progress < start + share)
            {
                OnProgress((int)Math.Ceiling(start + share));
            }
            // The result is non-null here, because the completed handler sets it before signalling
            // done. A failed or cancelled child copies its error fields into this task.
            if (result.Status != AsyncTaskStatus.Succeeded)
            {
                errorCode = result.ErrorCode;
                errorText = result.ErrorText;
                error = result.Error;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs another task within this one (see <see cref="ExecuteTask(IAsyncTask, double)"/>) with the rest of the progress.
        /// </summary>
        public bool ExecuteTask(IAsyncTask task)
        {
            // With Progress at 40, the child's 0 to 100 maps onto 40 to 100 of this task.
            return ExecuteTask(task, ProgressShare);
        }

        private void Execute(object unused)
        {
            lock (syncRoot)
            {
                // Execute can be queued by both Start and a scheduler; this check under the lock
                // lets only one run proceed.
                if (IsCompleted || State == AsyncTaskRunState.Running)
                {
                    return;
                }
                State = AsyncTaskRunState.Running;
                startTime = DateTime.Now;
                // Wakes callers waiting in Start(ExpectTaskState.Running).
                Monitor.PulseAll(syncRoot);
            }
            // The handler is copied to a local and called outside the lock.
            EventHandler handler = executing;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            bool succeeded;
            try
            {
                // A task cancelled before it runs skips OnWork and completes as not succeeded.
                succeeded = !IsCancelled && OnWork(userState);
            }
            catch (Exception ex)
            {
                // The work may already have completed the task, so DoComplete is only called if it
                // has not.
                if (!IsCompleted)
                {
                    DoComplete(false, ex);
                }
                return;
            }
            if (!IsCompleted)
            {
                DoComplete(succeeded);
            }
        }

        protected override void Finish(SyncCompletedEventArgs e)
        {
            // This is read before base.Finish, so setting Completed, pulsing waiters and notifying
            // the scheduler happen only on the first finish.
            bool completing = !IsCompleted;
            if (completing)
            {
                State = AsyncTaskRunState.Completed;
            }
            base.Finish(e);
            if (completing)
            {
                lock (syncRoot)
                {
                    Monitor.PulseAll(syncRoot);
                }
                if (startedByScheduler)
                {
                    // Cleared before the scheduler is notified, so a later Start reaches the
                    // scheduler again.
                    startedByScheduler = false;
                    scheduler.TaskCompleted(this);
                }
            }
        }
    }

    /// <summary>
    /// The result of a completed asynchronous task.
    /// </summary>
    public class AsyncTaskCompletedEventArgs : EventArgs, IAsyncTaskCompletedEventArgs
    {
        private object task;
        private object userState;
        private object result;
        private AsyncTaskStatus status;
        private int errorCode;
        private string errorText;
        private Exception error;

        /// <summary>
        /// All values are set once here and exposed through read-only properties.
        /// </summary>
        public AsyncTaskCompletedEventArgs(object task, object userState, object result, AsyncTaskStatus status, int errorCode, string errorText, Exception error)
        {
            this.task = task;
            this.userState = userState;
            this.result = result;
            this.status = status;
            this.errorCode = errorCode;
            this.errorText = errorText;
            this.error = error;
        }

        public object Task
        {
            get { return task; }
        }

        public object UserState
        {
            get { return userState; }
        }

        public object Result
        {
            get { return result; }
        }

        public AsyncTaskStatus Status
        {
            get { return status; }
        }

        public bool Cancelled
        {
            get { return status == AsyncTaskStatus.Cancelled; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }

        public string ErrorText
        {
            get { return errorText; }
        }

        public Exception Error
        {
            get { return error; }
        }
    }

    /// <summary>
    /// Progress of a task that the receiver may cancel or pause.
    /// </summary>
    public class CancelableProgressChangedEventArgs : ProgressChangedEventArgs, IProgressChangedEventArgs
    {
        /// <summary>
        /// Keeps the fractional percentage, while the base class gets it truncated: 42.7 gives
        /// ProgressPercentage 42 and HiProgressPercentage 42.7.
        /// </summary>
        private double hiProgressPercentage;

        public CancelableProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            hiProgressPercentage = progressPercentage;
        }

        public CancelableProgressChangedEventArgs(double progressPercentage, object userState)
            : base((int)progressPercentage, userState)
        {
            hiProgressPercentage = progressPercentage;
        }

        public bool Cancel { get; set; }

        public bool Pause { get; set; }

        public double HiProgressPercentage
        {
            get { return hiProgressPercentage; }
        }

        /// <summary>
        /// Defaults to 0, so ProgressIncrement equals HiProgressPercentage until this is set: with
        /// 42.7 and a last value of 40, the increment is 2.7.
        /// </summary>
        public double LastProgressPercentage { get; set; }

        public double ProgressIncrement
        {
            get { return hiProgressPercentage - LastProgressPercentage; }
        }
    }

    /// <summary>
    /// A line that a task read (from a process's output).
    /// </summary>
    public class AsyncTaskReadLineEventArgs : AsyncCompletedEventArgs
    {
        private object task;
        private string line;

        /// <summary>
        /// The error, cancelled flag and userState go to AsyncCompletedEventArgs; the task and the
        /// line are kept here.
        /// </summary>
        public AsyncTaskReadLineEventArgs(object task, Exception error, bool cancelled, object userState, string line)
            : base(error, cancelled, userState)
        {
            this.task = task;
            this.line = line;
        }

        public object Task
        {
            get { return task; }
        }

        public string Line
        {
            get { return line; }
        }
    }
}
