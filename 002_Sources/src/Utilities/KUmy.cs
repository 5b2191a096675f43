using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace A
{
    public class KNK : WaitHandle
    {
        public KNK(IntPtr handle)
        {
            base.SafeWaitHandle = new SafeWaitHandle(handle, true);
        }

        public bool I()
        {
            return base.WaitOne();
        }

        public bool I(int millisecondsTimeout)
        {
            return base.WaitOne(millisecondsTimeout, false);
        }

        public bool Z()
        {
            return this.Z(-1);
        }

        public bool Z(int millisecondsTimeout)
        {
            Thread.Sleep(500);
            return true;
        }

        public int ExitCode
        {
            get
            {
                this.I(0);
                throw new InvalidOperationException(KVK.I(6342));
            }
        }
    }
}
