using System.Threading;


namespace Syromex.Library
{
    public class PostponableTimer
    {
        #region Fields
        private Timer timer;
        private WaitCallback callback;
        private object userState;

        private volatile bool skipNext;
        #endregion


        #region Constructor

        public PostponableTimer(int ms, WaitCallback callback, object userState)
        {
            if (ms <= 0)
            {
                throw new System.ArgumentException();
            }

            if (callback == null)
            {
                throw new System.ArgumentNullException();
            }

            this.callback = callback;
            this.userState = userState;

            this.timer = new Timer(OnTick, null, ms, ms);
        }
        #endregion


        #region Actions

        private void DisposeTimer()
        {
            Timer current = timer;

            if (current != null)
            {
                timer = null;

                current.Dispose();
            }
        }

        /// <summary>
        /// 비동기 작업을 정지합니다.
        /// 중지 후 재개 기능을 제공하지 않습니다.
        /// </summary>
        public void Stop()
        {
            skipNext = true;
            DisposeTimer();
        }

        public void Postpone()
        {
            skipNext = true;
        }
        #endregion

        #region Members
        // Callback
        private void OnTick(object state)
        {
            if (!skipNext)
            {
                Stop();
                InvokeCallback();
            }

            skipNext = false;
        }

        private void InvokeCallback()
        {
            callback(userState);
        }
        #endregion
    }
}
