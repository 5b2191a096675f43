using System;
using System.Runtime.InteropServices;

namespace Syromex.COM
{
    /// <summary>
    /// COM class factory.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000001-0000-0000-C000-000000000046")]
    public interface IClassFactory
    {
        /// <summary>
        /// Creates an object.
        /// </summary>
        [PreserveSig]
        int CreateInstance([MarshalAs(UnmanagedType.Interface)] object pUnkOuter, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppvObject);

        /// <summary>
        /// Locks the server in memory.
        /// </summary>
        [PreserveSig]
        int LockServer(bool fLock);
    }
}
