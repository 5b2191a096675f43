using System;

namespace Syromex.COM
{
    /// <summary>
    /// The contexts a COM class object runs in (Win32 CLSCTX).
    /// </summary>
    [Flags]
    public enum CLSCTX
    {
        INPROC_SERVER = 0x1,
        INPROC_HANDLER = 0x2,
        LOCAL_SERVER = 0x4,
        REMOTE_SERVER = 0x10
    }
}
