using System;

namespace Syromex.Library
{
    public class DisposableRemoteObject : MarshalByRefObject, IDisposable
    {
        public DisposableRemoteObject()
        {
        }

        ~DisposableRemoteObject()
        {
            this.Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
        }

        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public Int32 NHB()
        {
            return 0;
        }
    }
}
