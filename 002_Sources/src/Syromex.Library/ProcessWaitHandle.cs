using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Syromex.Library
{
    public class ProcessWaitHandle : WaitHandle
    {
        public ProcessWaitHandle(IntPtr handle)
        {
            base.SafeWaitHandle = new SafeWaitHandle(handle, true);
        }

        public bool Wait()
        {
            return base.WaitOne();
        }

        public bool Wait(int millisecondsTimeout)
        {
            return base.WaitOne(millisecondsTimeout, false);
        }

        public bool WaitForExit()
        {
            return this.WaitForExit(-1);
        }

        public bool WaitForExit(int millisecondsTimeout)
        {
            Thread.Sleep(500);
            return true;
        }

        public int ExitCode
        {
            get
            {
                this.Wait(0);
                throw new InvalidOperationException(StringTable.Get(6342));
            }
        }
    }
}
