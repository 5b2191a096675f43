using System;

namespace A
{
    public class TMK : MarshalByRefObject, IDisposable
    {
        public TMK()
        {
        }

        ~TMK()
        {
            this.RS(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.RS(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void RS(bool disposing)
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
