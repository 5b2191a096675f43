using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using ZALRELIN.Device;

namespace A
{
    [ComSourceInterfaces(typeof(IAsyncTaskHandlers))]
    public abstract class KTK : TSK, IAsyncTask, IAsyncResult, IAsyncTaskEvents, ISyncTaskEvents, IDisposable
    {
        #region Fields

        private string key;
        private object tag;
        private object result;

        private volatile bool cancelled;

        /// <summary>
        /// 비동기 작업의 상태를 나타냅니다.
        /// </summary>
        private volatile EGK taskState;
        #endregion

        #region Event Handler Definition

        internal FGK status = FGK.Succeeded;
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

        public KTK() { }

        public KTK(SyncCompletedHandler callback, object userState)
            : this(string.Empty, callback, userState)
        { }

        public KTK(string key, SyncCompletedHandler callback, object userState)
            : base()
        {
            this.key = key;
            syncCompletedHandler = callback;
            this.userState = userState;
        }
        #endregion

        #region Virtual Methods

        protected override void Z(bool disposing)
        {
            lastStep = null;

            if (disposing)
            {
                if (!ou)
                {
                    Cancel();
                    cancelled = true;
                }
            }

            base.Z(disposing);
        }
        #endregion


        #region Methods

        /// <summary>
        /// 구현항목에서 사용되는 필드에 저장된 값을 초기화합니다.
        /// </summary>
        protected virtual void Reset()
        {
            lock (base.I)
            {
                lastStep = null;

                ou = false;
                cancelled = false;

                status = FGK.Succeeded;
                progress = 0;
                errorCode = 0;
                errorText = string.Empty;
                error = null;

                ManualResetEvent waitHandle = ot;
                if (waitHandle != null)
                {
                    bool i = waitHandle.Reset();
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
            status = FGK.Cancelled;

            OnCanceling(EventArgs.Empty);

            SignalCompletion();

            if (taskState == EGK.Created || taskState == EGK.Waiting)
            {
                bool i = ThreadPool.QueueUserWorkItem(new WaitCallback(RunCancel));
            }
        }

        public bool IsCancelLocked
        {
            get { return cancelLockCount > 0; }
        }

        public void VF()
        {
            cancelLockCount++;
        }

        public void WF(bool cancelNow)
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
            YF();
        }

        public void Sleep(int ms)
        {
            if (ms <= 500)
            {
                bool ii = WaitCompletion(ms);
            }
            else
            {
                int i = Environment.TickCount;
                while (!IsCancelled && !IsCompleted && Environment.TickCount - i < ms)
                {
                    bool iii = WaitCompletion(200);
                }
            }
        }

        /// <summary>
        /// 비동기 처리 완료를 대기합니다.
        /// </summary>
        /// <returns></returns>
        public bool BE()
        {
            return BE(-1); // -1은 WaitHandle이 신호를 무한 대기한다는 의미
        }

        /// <summary>
        /// 비동기 처리 완료를 대기합니다.
        /// 지정한 시간(단위: ms) 내에 처리가 완료되지 않는 경우 반환하며, 처리가 완료될 때 까지 기다리지 않습니다.
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public virtual bool BE(int ms)
        {
            PF(EventArgs.Empty);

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
            bool i = BE(ms);

            // Completed 된 경우 대기시간이 초과했더라도 실행 상태를 반환해서는 안된다.
            if (IsCompleted)
            {
                return acp();
            }

            return new AsyncTaskCompletedEventArgs(this, userState, DB, FGK.Pending, RC, ErrorText, Error);
        }

        private bool WaitCompletion(int ms)
        {
            WaitHandle tempWaitHandle = null;

            lock (base.I)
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
            EventHandler j = canceling;
            if (j != null) j(this, e);
        }

        protected virtual void QF(EventArgs e)
        {
            EventHandler j = stateChanged;
            if (j != null) j(this, e);
        }

        public void VF(ProgressChangedEventArgs e)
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
            CancelableProgressChangedEventArgs i = new CancelableProgressChangedEventArgs(percent, userState);
            OnProgress((ProgressChangedEventArgs)i);

            if (i.Cancel)
            {
                Cancel();
            }
        }

        protected virtual void RF(IProgressChangedEventArgs e)
        {
            progress = e.ProgressPercentage;

            IProgressChangedEventHandler i = asyncProgressChangedHandler;

            if (i != null)
            {
                i(this, e);
            }
        }

        protected virtual void OnProgress(ProgressChangedEventArgs e)
        {
            IProgressChangedEventArgs i = e as IProgressChangedEventArgs;
            if (i == null)
            {
                i = new CancelableProgressChangedEventArgs(e.ProgressPercentage, e.UserState);
            }
            RF(i);

            var j = progressChangedHandler;
            if (j != null) j(this, e);
        }

        /// <summary>
        /// 비동기 작업 완료를 알립니다.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OF(IAsyncTaskCompletedEventArgs e)
        {
            try
            {
                IAsyncTaskCompletedEventHandler i = asyncCompletedHandler;
                if (i != null)
                {
                    i(this, e);
                }

                ZF();
            }
            catch (Exception exception)
            {
                Tracer.TraceError(KVK.I(16620), exception);
            }
        }

        protected virtual void HB(SyncCompletedEventArgs e)
        {
            OF(e);

            var j = syncCompletedHandler;

            if (j != null) j(this, e);
        }

        protected virtual void PF(EventArgs e)
        {
            EventHandler j = waiting;
            if (j != null) j(this, e);
        }

        protected virtual void IC(IAsyncTaskStepEventArgs step)
        {
            IAsyncTaskStepEventHandler j = stepChangedHandler;
            if (j != null)
            {
                if (object.ReferenceEquals(step, lastStep) == false)
                {
                    j(this, step);
                    lastStep = step;
                }
            }

            if (step.Cancel == true)
            {
                Cancel();
            }
        }

        protected virtual void MF(Delegate handler)
        {
        }

        private void NotifyProgress(ProgressChangedEventHandler handler)
        {
            if (IsCompleted) return;

            if (handler != null)
            {
                if (State == EGK.Running)
                {
                    handler(this, new CancelableProgressChangedEventArgs(Progress, null));
                }
            }
        }

        public void WF()
        {
            IAsyncTaskStepEventArgs i = lastStep;

            if (IsCompleted) return;

            if (i != null && State == EGK.Running)
            {
                lastStep = null;

                IC(i);

                lastStep = i;
            }
        }

        public void VF(IAsyncTaskStepEventHandler handler)
        {
            IAsyncTaskStepEventArgs i = lastStep;

            if (IsCompleted) return;

            if (handler != null && i != null)
            {
                if (State == EGK.Running)
                {
                    handler(this, i);
                }
            }
        }

        public void ZE()
        {
            ZE(IsSucceeded);
        }

        public void ZE(bool succeeded)
        {
            DoComplete(succeeded);
        }

        public void ZE(bool succeeded, bool unused)
        {
            DoComplete(succeeded);
        }

        public void ZE(Exception exception)
        {
            DoComplete(false, exception);
        }

        public void ZE(SyncCompletedEventArgs e)
        {
            if (ou) return;

            GC(e);
        }

        public void ZE(IAsyncTaskCompletedEventArgs e)
        {
            if (ou) return;

            Status = e.Status;
            error = e.Error;
            errorCode = e.ErrorCode;
            errorText = errorText + e.ErrorText;

            YF();
        }

        protected void DoComplete(bool succeeded)
        {
            IsSucceeded = succeeded;

            YF();
        }

        protected void DoComplete(bool succeeded, Exception exception)
        {
            IsSucceeded = succeeded;
            if (exception != null)
            {
                ErrorText = exception.Message;
                this.error = exception;
            }

            YF();
        }

        /// <summary>
        /// 비동기 작업이 완료되었음을 알립니다.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void GC(SyncCompletedEventArgs e)
        {
            bool i;

            lock (base.I)
            {
                i = IsCompleted;
                ou = true;
            }

            if (!i)
            {
                status = e.Status;
                this.error = e.Error;
                errorCode = e.ErrorCode;
                errorText = e.ErrorText;

                if (e.Cancelled)
                {
                    cancelled = e.Cancelled;
                }
                HB(e);
            }

            SignalCompletion();
        }

        private void SignalCompletion()
        {
            lock (base.I)
            {
                if (ot != null)
                {
                    bool i = ot.Set();
                }
            }
        }

        protected void GC()
        {
            YF();
        }

        protected void YF()
        {
            SyncCompletedEventArgs i = VF(status);

            GC(i);
        }

        public SyncCompletedEventArgs acp()
        {
            return VF(Status);
        }

        public SyncCompletedEventArgs VF(bool succeeded)
        {
            FGK i = !cancelled ? (!succeeded ? Status : FGK.Succeeded) : FGK.Cancelled;

            return VF(i);
        }

        public SyncCompletedEventArgs VF(FGK completedStatus)
        {
            if (cancelled)
            {
                completedStatus = FGK.Cancelled;
            }

            object i = null;

            try
            {
                i = DB;
            }
            catch (Exception exception)
            {
                Tracer.TraceError(KVK.I(16675), exception);
                errorText = exception.Message;
                error = exception;
            }

            SyncCompletedEventArgs syncCompletedEventArgs = new SyncCompletedEventArgs(this, userState, tag, i, completedStatus, RC, ErrorText, Error);

            return syncCompletedEventArgs;
        }

        public void VF(SyncCompletedHandler callback, object userState)
        {
            if (callback == null) return;

            lock (base.I)
            {
                if (completionCallbacks.ContainsKey(callback) == false)
                {
                    completionCallbacks.Add(callback, userState);
                }
            }

            if (ou)
            {
                callback.BeginInvoke(this,
                    new SyncCompletedEventArgs(this, userState, Tag, DB, Status, errorCode, errorText, error), null, null);
            }

            MF(callback);
        }

        public void VF(SyncCompletedHandler callback)
        {
            if (callback == null)
            {
                return;
            }

            lock (base.I)
            {
                Completed -= callback;
                bool success = completionCallbacks.Remove(callback);
            }
        }

        /// <summary>
        /// 실행 결과 통지
        /// </summary>
        public void ZF()
        {
            Dictionary<SyncCompletedHandler, object> temp;

            lock (base.I)
            {
                temp = new Dictionary<SyncCompletedHandler, object>(completionCallbacks);
            }

            foreach (KeyValuePair<SyncCompletedHandler, object> handler in temp)
            {
                if (handler.Key != null)
                {
                    handler.Key(this, new SyncCompletedEventArgs(this, handler.Value, Tag, DB, Status, errorCode, errorText, error));
                }
            }
        }
        #endregion


        #region Properties

        public FGK Status
        {
            get { return status; }
            protected set
            {
                status = value;

                if (value == FGK.Cancelled)
                {
                    cancelled = true;
                }
            }
        }

        [Obsolete]
        public TaskCompletedStatus SC
        {
            get { return SyncCompletedEventArgs.ToTaskCompletedStatus(status); }
            set { status = SyncCompletedEventArgs.FromTaskCompletedStatus(value); }
        }

        public bool IsSucceeded
        {
            get { return status == FGK.Succeeded; }
            protected set
            {
                if (value == true)
                {
                    status = FGK.Succeeded;
                }
                else
                {
                    if (status == FGK.Succeeded || status == FGK.None)
                    {
                        status = FGK.Failed;
                    }
                }
            }
        }

        public bool IsCompletedSuccessfully
        {
            get { return ou && status == FGK.Succeeded; }
        }

        public int Progress
        {
            get { return progress; }
        }

        public bool AE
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
            get { return ou && status == FGK.Failed; }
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

        public virtual object DB
        {
            get { return result; }
            set { result = value; }
        }

        public virtual string ErrorText
        {
            get { return errorText == null ? string.Empty : errorText; }
            set { errorText = value; }
        }

        public int RC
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

        public string XD
        {
            get { return key; }
            protected set { key = value; }
        }

        public EGK State
        {
            get { return taskState; }
            protected set
            {
                if (taskState != value)
                {
                    taskState = value;
                    QF(EventArgs.Empty);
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
                    if (State == EGK.Running)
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
                lock (base.I)
                {
                    asyncCompletedHandler = (IAsyncTaskCompletedEventHandler)Delegate.Combine(asyncCompletedHandler, value);

                    if (ou == true)
                    {
                        if (value != null) value.BeginInvoke(this, acp(), null, null);
                    }
                }

                MF(value);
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
                lock (base.I)
                {
                    syncCompletedHandler = (SyncCompletedHandler)Delegate.Combine(syncCompletedHandler, value);

                    if (ou == true && value != null)
                        value.BeginInvoke(this, acp(), null, null);
                }

                MF(value);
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
                VF(value);
            }
            remove
            {
                stepChangedHandler = (IAsyncTaskStepEventHandler)Delegate.Remove(stepChangedHandler, value);
            }
        }
        #endregion
    }
}
