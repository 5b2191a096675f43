using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using ZALRELIN.Device;

namespace Syromex.Library
{
    [ComSourceInterfaces(typeof(IAsyncTaskHandlers))]
    public abstract class AsyncTaskBase : AsyncResultBase, IAsyncTask, IAsyncResult, IAsyncTaskEvents, ISyncTaskEvents, IDisposable
    {
        #region Fields

        private string key;
        private object tag;
        private object result;

        private volatile bool cancelled;

        /// <summary>
        /// 비동기 작업의 상태를 나타냅니다.
        /// </summary>
        private volatile AsyncTaskRunState taskState;
        #endregion

        #region Event Handler Definition

        internal AsyncTaskStatus status = AsyncTaskStatus.Succeeded;
        internal int progress;
        internal int errorCode;
        internal string errorText;
        internal Exception error;

        internal IAsyncTaskCompletedEventHandler asyncCompletedHandler;
        private ProgressChangedEventHandler progressChangedHandler;
        private IProgressChangedEventHandler asyncProgressChangedHandler;
        private IAsyncTaskStepEventHandler stepChangedHandler;
        private SyncCompletedHandler syncCompletedHandler;
        private IAsyncTaskStepEventArgs lastStep;
        private int cancelLockCount;
        private bool cancelPending;

        private EventHandler canceling;
        private EventHandler waiting;
        private EventHandler stateChanged;

        private Dictionary<SyncCompletedHandler, object> completionCallbacks
            = new Dictionary<SyncCompletedHandler, object>();

        #endregion


        #region Constructors

        public AsyncTaskBase() { }

        public AsyncTaskBase(SyncCompletedHandler callback, object userState)
            : this(string.Empty, callback, userState)
        { }

        public AsyncTaskBase(string key, SyncCompletedHandler callback, object userState)
            : base()
        {
            this.key = key;
            syncCompletedHandler = callback;
            this.userState = userState;
        }
        #endregion

        #region Virtual Methods

        protected override void Dispose(bool disposing)
        {
            lastStep = null;

            if (disposing)
            {
                if (!completed)
                {
                    Cancel();
                    cancelled = true;
                }
            }

            base.Dispose(disposing);
        }
        #endregion


        #region Methods

        /// <summary>
        /// 구현항목에서 사용되는 필드에 저장된 값을 초기화합니다.
        /// </summary>
        protected virtual void Reset()
        {
            lock (base.syncRoot)
            {
                lastStep = null;

                completed = false;
                cancelled = false;

                status = AsyncTaskStatus.Succeeded;
                progress = 0;
                errorCode = 0;
                errorText = string.Empty;
                error = null;

                ManualResetEvent waitHandle = completedEvent;
                if (waitHandle != null)
                {
                    waitHandle.Reset();
                }
            }
        }

        public virtual void Cancel()
        {
            if (IsCompleted)
            {
                return;
            }
            if (cancelled == true)
            {
                return;
            }
            if (cancelLockCount > 0)
            {
                cancelPending = true;
                return;
            }

            cancelled = true;
            status = AsyncTaskStatus.Cancelled;

            OnCanceling(EventArgs.Empty);

            SignalCompletion();

            if (taskState == AsyncTaskRunState.Created || taskState == AsyncTaskRunState.Waiting)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(RunCancel));
            }
        }

        public bool IsCancelLocked
        {
            get { return cancelLockCount > 0; }
        }

        public void LockCancel()
        {
            cancelLockCount++;
        }

        public void UnlockCancel(bool cancelNow)
        {
            cancelLockCount--;
            if (cancelLockCount == 0)
            {
                if (cancelNow && cancelPending)
                {
                    Cancel();
                }
            }
        }

        private void RunCancel(object state)
        {
            Finish();
        }

        public void Sleep(int ms)
        {
            if (ms <= 500)
            {
                WaitCompletion(ms);
            }
            else
            {
                int start = Environment.TickCount;
                while (!IsCancelled && !IsCompleted && Environment.TickCount - start < ms)
                {
                    WaitCompletion(200);
                }
            }
        }

        /// <summary>
        /// 비동기 처리 완료를 대기합니다.
        /// </summary>
        /// <returns></returns>
        public bool Wait()
        {
            return Wait(-1); // -1은 WaitHandle이 신호를 무한 대기한다는 의미
        }

        /// <summary>
        /// 비동기 처리 완료를 대기합니다.
        /// 지정한 시간(단위: ms) 내에 처리가 완료되지 않는 경우 반환하며, 처리가 완료될 때 까지 기다리지 않습니다.
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public virtual bool Wait(int ms)
        {
            OnWaiting(EventArgs.Empty);

            return WaitCompletion(ms);
        }

        /// <summary>
        /// 비동기 처리 완료를 대기합니다.
        /// 지정한 시간(단위: ms) 내에 처리가 완료되지 않는 경우 반환하며, 처리가 완료될 때 까지 기다리지 않습니다.
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public IAsyncTaskCompletedEventArgs WaitResult(int ms)
        {
            Wait(ms);

            // Completed 된 경우 대기시간이 초과했더라도 실행 상태를 반환해서는 안된다.
            if (IsCompleted)
            {
                return CreateCompletedArgs();
            }

            return new AsyncTaskCompletedEventArgs(this, userState, Result, AsyncTaskStatus.Pending, ErrorCode, ErrorText, Error);
        }

        private bool WaitCompletion(int ms)
        {
            WaitHandle tempWaitHandle = null;

            lock (base.syncRoot)
            {
                if (!IsCompleted)
                {
                    if (!IsCancelled)
                    {
                        tempWaitHandle = AsyncWaitHandle;
                    }
                }
            }

            if (tempWaitHandle != null)
            {
                tempWaitHandle.WaitOne(ms, false);
            }

            return IsCompletedSuccessfully;
        }

        protected virtual void OnCanceling(EventArgs e)
        {
            EventHandler handler = canceling;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnStateChanged(EventArgs e)
        {
            EventHandler handler = stateChanged;
            if (handler != null) handler(this, e);
        }

        public void ReportProgress(ProgressChangedEventArgs e)
        {
            OnProgress(e);
        }

        /// <summary>
        /// Progress가 변경되었음을 notifies the caller.
        /// </summary>
        /// <param name="percent"></param>
        public void OnProgress(int percent)
        {
            OnProgress(percent, userState);
        }

        public void OnProgress(int percent, object userState)
        {
            if (IsCompleted) return;

            percent = Math.Min(percent, 100);
            CancelableProgressChangedEventArgs args = new CancelableProgressChangedEventArgs(percent, userState);
            OnProgress(args);

            if (args.Cancel)
            {
                Cancel();
            }
        }

        protected virtual void OnAsyncProgressChanged(IProgressChangedEventArgs e)
        {
            progress = e.ProgressPercentage;

            IProgressChangedEventHandler handler = asyncProgressChangedHandler;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnProgress(ProgressChangedEventArgs e)
        {
            IProgressChangedEventArgs args = e as IProgressChangedEventArgs;
            if (args == null)
            {
                args = new CancelableProgressChangedEventArgs(e.ProgressPercentage, e.UserState);
            }
            OnAsyncProgressChanged(args);

            var handler = progressChangedHandler;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// 비동기 작업 완료를 알립니다.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAsyncCompleted(IAsyncTaskCompletedEventArgs e)
        {
            try
            {
                IAsyncTaskCompletedEventHandler handler = asyncCompletedHandler;
                if (handler != null)
                {
                    handler(this, e);
                }

                NotifyCompletedCallbacks();
            }
            catch (Exception exception)
            {
                Tracer.TraceError(StringTable.Get(16620), exception);
            }
        }

        protected virtual void OnCompleted(SyncCompletedEventArgs e)
        {
            OnAsyncCompleted(e);

            var handler = syncCompletedHandler;

            if (handler != null) handler(this, e);
        }

        protected virtual void OnWaiting(EventArgs e)
        {
            EventHandler handler = waiting;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnStepChanged(IAsyncTaskStepEventArgs step)
        {
            IAsyncTaskStepEventHandler handler = stepChangedHandler;
            if (handler != null)
            {
                if (object.ReferenceEquals(step, lastStep) == false)
                {
                    handler(this, step);
                    lastStep = step;
                }
            }

            if (step.Cancel == true)
            {
                Cancel();
            }
        }

        protected virtual void OnHandlerAdded(Delegate handler)
        {
        }

        private void NotifyProgress(ProgressChangedEventHandler handler)
        {
            if (IsCompleted) return;

            if (handler != null)
            {
                if (State == AsyncTaskRunState.Running)
                {
                    handler(this, new CancelableProgressChangedEventArgs(Progress, null));
                }
            }
        }

        public void RaiseLastStep()
        {
            IAsyncTaskStepEventArgs step = lastStep;

            if (IsCompleted) return;

            if (step != null && State == AsyncTaskRunState.Running)
            {
                lastStep = null;

                OnStepChanged(step);

                lastStep = step;
            }
        }

        public void NotifyStep(IAsyncTaskStepEventHandler handler)
        {
            IAsyncTaskStepEventArgs step = lastStep;

            if (IsCompleted) return;

            if (handler != null && step != null)
            {
                if (State == AsyncTaskRunState.Running)
                {
                    handler(this, step);
                }
            }
        }

        public void Complete()
        {
            Complete(IsSucceeded);
        }

        public void Complete(bool succeeded)
        {
            DoComplete(succeeded);
        }

        public void Complete(bool succeeded, bool unused)
        {
            DoComplete(succeeded);
        }

        public void Complete(Exception exception)
        {
            DoComplete(false, exception);
        }

        public void Complete(SyncCompletedEventArgs e)
        {
            if (completed) return;

            Finish(e);
        }

        public void Complete(IAsyncTaskCompletedEventArgs e)
        {
            if (completed) return;

            Status = e.Status;
            error = e.Error;
            errorCode = e.ErrorCode;
            errorText = errorText + e.ErrorText;

            Finish();
        }

        protected void DoComplete(bool succeeded)
        {
            IsSucceeded = succeeded;

            Finish();
        }

        protected void DoComplete(bool succeeded, Exception exception)
        {
            IsSucceeded = succeeded;
            if (exception != null)
            {
                ErrorText = exception.Message;
                this.error = exception;
            }

            Finish();
        }

        /// <summary>
        /// 비동기 작업이 완료되었음을 알립니다.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void Finish(SyncCompletedEventArgs e)
        {
            bool wasCompleted;

            lock (base.syncRoot)
            {
                wasCompleted = IsCompleted;
                completed = true;
            }

            if (!wasCompleted)
            {
                status = e.Status;
                this.error = e.Error;
                errorCode = e.ErrorCode;
                errorText = e.ErrorText;

                if (e.Cancelled)
                {
                    cancelled = e.Cancelled;
                }
                OnCompleted(e);
            }

            SignalCompletion();
        }

        private void SignalCompletion()
        {
            lock (base.syncRoot)
            {
                if (completedEvent != null)
                {
                    completedEvent.Set();
                }
            }
        }

        protected void FinishWithStatus()
        {
            Finish();
        }

        protected void Finish()
        {
            SyncCompletedEventArgs args = CreateCompletedArgs(status);

            Finish(args);
        }

        public SyncCompletedEventArgs CreateCompletedArgs()
        {
            return CreateCompletedArgs(Status);
        }

        public SyncCompletedEventArgs CreateCompletedArgs(bool succeeded)
        {
            AsyncTaskStatus completedStatus = !cancelled ? (!succeeded ? Status : AsyncTaskStatus.Succeeded) : AsyncTaskStatus.Cancelled;

            return CreateCompletedArgs(completedStatus);
        }

        public SyncCompletedEventArgs CreateCompletedArgs(AsyncTaskStatus completedStatus)
        {
            if (cancelled)
            {
                completedStatus = AsyncTaskStatus.Cancelled;
            }

            object resultValue = null;

            try
            {
                resultValue = Result;
            }
            catch (Exception exception)
            {
                Tracer.TraceError(StringTable.Get(16675), exception);
                errorText = exception.Message;
                error = exception;
            }

            SyncCompletedEventArgs syncCompletedEventArgs = new SyncCompletedEventArgs(this, userState, tag, resultValue, completedStatus, ErrorCode, ErrorText, Error);

            return syncCompletedEventArgs;
        }

        public void AddCompletedCallback(SyncCompletedHandler callback, object userState)
        {
            if (callback == null) return;

            lock (base.syncRoot)
            {
                if (completionCallbacks.ContainsKey(callback) == false)
                {
                    completionCallbacks.Add(callback, userState);
                }
            }

            if (completed)
            {
                callback.BeginInvoke(this,
                    new SyncCompletedEventArgs(this, userState, Tag, Result, Status, errorCode, errorText, error), null, null);
            }

            OnHandlerAdded(callback);
        }

        public void RemoveCompletedCallback(SyncCompletedHandler callback)
        {
            if (callback == null)
            {
                return;
            }

            lock (base.syncRoot)
            {
                Completed -= callback;
                completionCallbacks.Remove(callback);
            }
        }

        /// <summary>
        /// 실행 결과 통지
        /// </summary>
        public void NotifyCompletedCallbacks()
        {
            Dictionary<SyncCompletedHandler, object> temp;

            lock (base.syncRoot)
            {
                temp = new Dictionary<SyncCompletedHandler, object>(completionCallbacks);
            }

            foreach (KeyValuePair<SyncCompletedHandler, object> handler in temp)
            {
                if (handler.Key != null)
                {
                    handler.Key(this, new SyncCompletedEventArgs(this, handler.Value, Tag, Result, Status, errorCode, errorText, error));
                }
            }
        }
        #endregion


        #region Properties

        public AsyncTaskStatus Status
        {
            get { return status; }
            protected set
            {
                status = value;

                if (value == AsyncTaskStatus.Cancelled)
                {
                    cancelled = true;
                }
            }
        }

        [Obsolete]
        public TaskCompletedStatus CompletedStatus
        {
            get { return SyncCompletedEventArgs.ToTaskCompletedStatus(status); }
            set { status = SyncCompletedEventArgs.FromTaskCompletedStatus(value); }
        }

        public bool IsSucceeded
        {
            get { return status == AsyncTaskStatus.Succeeded; }
            protected set
            {
                if (value == true)
                {
                    status = AsyncTaskStatus.Succeeded;
                }
                else
                {
                    if (status == AsyncTaskStatus.Succeeded || status == AsyncTaskStatus.None)
                    {
                        status = AsyncTaskStatus.Failed;
                    }
                }
            }
        }

        public bool IsCompletedSuccessfully
        {
            get { return completed && status == AsyncTaskStatus.Succeeded; }
        }

        public int Progress
        {
            get { return progress; }
        }

        public bool IsAlive
        {
            get { return IsCancelled == false && IsCompleted == false; }
        }

        public bool IsCancelled
        {
            get { return cancelled; }
            protected set { cancelled = value; }
        }

        public bool IsFailed
        {
            get { return completed && status == AsyncTaskStatus.Failed; }
        }

        protected internal object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public object ResultValue
        {
            get { return result; }
        }

        public virtual object Result
        {
            get { return result; }
            set { result = value; }
        }

        public virtual string ErrorText
        {
            get { return errorText == null ? string.Empty : errorText; }
            set { errorText = value; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public Exception Error
        {
            get { return error; }
            protected set
            {
                error = value;

                if (value != null)
                {
                    if (string.IsNullOrEmpty(errorText))
                    {
                        errorText = value.Message;
                    }
                }
            }
        }

        public string Key
        {
            get { return key; }
            protected set { key = value; }
        }

        public AsyncTaskRunState State
        {
            get { return taskState; }
            protected set
            {
                if (taskState != value)
                {
                    taskState = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// 비동기 작업수행 중 진행상황을 알리는 이벤트
        /// </summary>
        public event IProgressChangedEventHandler AsyncProgressChanged
        {
            add
            {
                asyncProgressChangedHandler = (IProgressChangedEventHandler)Delegate.Combine(asyncProgressChangedHandler, value);

                if (IsCompleted == true) return;

                if (value != null)
                {
                    if (State == AsyncTaskRunState.Running)
                        value(this, new CancelableProgressChangedEventArgs(Progress, null));
                }
            }
            remove
            {
                asyncProgressChangedHandler = (IProgressChangedEventHandler)Delegate.Remove(asyncProgressChangedHandler, value);
            }
        }

        /// <summary>
        /// 비동기 작업 완료 시 필요한 처리를 수행합니다.
        /// </summary>
        public event IAsyncTaskCompletedEventHandler AsyncCompleted
        {
            add
            {
                lock (base.syncRoot)
                {
                    asyncCompletedHandler = (IAsyncTaskCompletedEventHandler)Delegate.Combine(asyncCompletedHandler, value);

                    if (completed == true)
                    {
                        if (value != null) value.BeginInvoke(this, CreateCompletedArgs(), null, null);
                    }
                }

                OnHandlerAdded(value);
            }
            remove
            {
                asyncCompletedHandler = (IAsyncTaskCompletedEventHandler)Delegate.Remove(asyncCompletedHandler, value);
            }
        }

        /// <summary>
        /// 비동기 작업 진행 status 변경을 알리는 이벤트
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                progressChangedHandler = (ProgressChangedEventHandler)Delegate.Combine(progressChangedHandler, value);
                NotifyProgress(value);
            }
            remove
            {
                progressChangedHandler = (ProgressChangedEventHandler)Delegate.Remove(progressChangedHandler, value);
            }
        }

        public event SyncCompletedHandler Completed
        {
            add
            {
                lock (base.syncRoot)
                {
                    syncCompletedHandler = (SyncCompletedHandler)Delegate.Combine(syncCompletedHandler, value);

                    if (completed == true && value != null)
                        value.BeginInvoke(this, CreateCompletedArgs(), null, null);
                }

                OnHandlerAdded(value);
            }
            remove
            {
                syncCompletedHandler = (SyncCompletedHandler)Delegate.Remove(syncCompletedHandler, value);
            }
        }

        public event EventHandler Canceling
        {
            add
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = canceling;
                    newEventHandler = (EventHandler)Delegate.Combine(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref canceling, newEventHandler, oldEventHandler), oldEventHandler));
            }
            remove
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = canceling;
                    newEventHandler = (EventHandler)Delegate.Remove(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref canceling, newEventHandler, oldEventHandler), oldEventHandler));
            }
        }

        public event EventHandler Waiting
        {
            add
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = waiting;
                    newEventHandler = (EventHandler)Delegate.Combine(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref waiting, newEventHandler, oldEventHandler), oldEventHandler));
            }
            remove
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = waiting;
                    newEventHandler = (EventHandler)Delegate.Remove(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref waiting, newEventHandler, oldEventHandler), oldEventHandler));
            }
        }

        public event EventHandler StateChanged
        {
            add
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = stateChanged;
                    newEventHandler = (EventHandler)Delegate.Combine(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref stateChanged, newEventHandler, oldEventHandler), oldEventHandler));
            }
            remove
            {
                EventHandler oldEventHandler;
                EventHandler newEventHandler;
                do
                {
                    oldEventHandler = stateChanged;
                    newEventHandler = (EventHandler)Delegate.Remove(oldEventHandler, value);
                } while (!ReferenceEquals
                    (Interlocked.CompareExchange<EventHandler>
                    (ref stateChanged, newEventHandler, oldEventHandler), oldEventHandler));
            }
        }

        public event IAsyncTaskStepEventHandler StepChanged
        {
            add
            {
                stepChangedHandler = (IAsyncTaskStepEventHandler)Delegate.Combine(stepChangedHandler, value);
                NotifyStep(value);
            }
            remove
            {
                stepChangedHandler = (IAsyncTaskStepEventHandler)Delegate.Remove(stepChangedHandler, value);
            }
        }
        #endregion
    }
}
