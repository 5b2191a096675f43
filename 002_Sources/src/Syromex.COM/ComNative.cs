namespace Syromex.COM
{
    using System;
    using System.Runtime.InteropServices;

    public class ComNative
    {
        /// <summary>
        /// The IID_IClassFactory GUID.
        /// </summary>
        public const string IID_IClassFactory =
            "00000001-0000-0000-C000-000000000046";
        /// <summary>
        /// The IID_IUnknown GUID.
        /// </summary>
        public const string IID_IUnknown =
            "00000000-0000-0000-C000-000000000046";
        /// <summary>
        /// The IID_IDispatch GUID.
        /// </summary>
        public const string IID_IDispatch =
            "00020400-0000-0000-C000-000000000046";

        /// <summary>
        /// Error returned when the COM server does not support aggregation.
        /// </summary>
        public const int CLASS_E_NOAGGREGATION = unchecked((Int32)0x80040110);
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int E_CANCELLED = unchecked((int)0x800704C7);

        [DllImport("ole32.dll", ExactSpelling = true, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        internal static extern object CoCreateInstance(
            [MarshalAs(UnmanagedType.LPStruct)] Guid clsid,
            [MarshalAs(UnmanagedType.Interface)] object punkOuter,
            CLSCTX context,
            [MarshalAs(UnmanagedType.LPStruct)] Guid iid);

        [DllImport("ole32.dll", ExactSpelling = true, PreserveSig = false)]
        internal static extern int CoCreateInstance(
            [MarshalAs(UnmanagedType.LPStruct)] Guid clsid,
            [MarshalAs(UnmanagedType.Interface)] object punkOuter,
            CLSCTX context,
            [MarshalAs(UnmanagedType.LPStruct)] Guid iid,
            out IntPtr ppv);

        [DllImport("ole32.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
        internal static extern int CoGetObject(
            [MarshalAs(UnmanagedType.LPWStr)] string pszName,
            ref BindOpts3 pBindOptions,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [MarshalAs(UnmanagedType.Interface)] out Object ppv);

        [DllImport("ole32.dll")]
        [return: MarshalAs(UnmanagedType.Error)]
        internal static extern void CoInitializeSecurity(
           IntPtr pSecDesc,
           Int32 cAuthSvc,
           IntPtr asAuthSvc,
           IntPtr pReserved1,
           RpcAuthnLevel authnLevel,
           RpcImpLevel impLevel,
           IntPtr pAuthList,
           EOAC dwCapabilities,
           IntPtr pReserved3);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool MakeAbsoluteSD(
           byte[] pSelfRelativeSecurityDescriptor,
           IntPtr pAbsoluteSecurityDescriptor,
           ref Int32 lpdwAbsoluteSecurityDescriptorSize,
           IntPtr pDacl,
           ref Int32 lpdwDaclSize,
           IntPtr pSacl,
           ref Int32 lpdwSaclSize,
           IntPtr pOwner,
           ref Int32 lpdwOwnerSize,
           IntPtr pPrimaryGroup,
           ref Int32 lpdwPrimaryGroupSize);

        [DllImport("ole32.dll", EntryPoint = "CoLockObjectExternal")]
        private static extern int CoLockObjectExternalNative(
           [MarshalAs(UnmanagedType.Interface)] Object unk,
           Boolean fLock,
           Boolean fLastUnlockReleases);

        //https://msdn.microsoft.com/zh-cn/library/ms688408(v=vs.100).aspx
        public static int CoLockObjectExternal(
            [MarshalAs(UnmanagedType.Interface)] object unk,
            Boolean fLock,
            Boolean fLastUnlockReleases)
        {
            try
            {
                return ComNative.CoLockObjectExternalNative(
                    unk, fLock, fLastUnlockReleases);
            }
            catch (DllNotFoundException ex1)
            {
                try
                {
                    System.Diagnostics.Trace.WriteLine(
                        "[ComNative.CoLockObjectExternal] "
                        + ex1.Message);
                }
                catch (System.Exception ex2) //忽略日志中的错误
                {
                    ex1.Data[
                        "S4200.LoggingFailure"] = ex2;
                }
                throw;
            }
        }
        internal struct BindOpts2
        {
            public int cbStruct;
            public int grfFlags;
            public STGM grfMode;
            public int dwTickCountDeadline;
            public int dwTrackFlags;
            public int dwClassContext;
            public int locale;
            public IntPtr pServerInfo;
        }
        internal struct BindOpts3
        {
           public int cbStruct;
           public int grfFlags;
           public STGM grfMode;
           public int dwTickCountDeadline;
           public int dwTrackFlags;
           public int dwClassContext;
           public int locale;
           public IntPtr pServerInfo;
           public IntPtr hwnd;
        }
        internal struct CoServerInfo
        {
            public Int32 dwReserved1;
            public IntPtr pwszName;
            public IntPtr pAuthInfo;
            public Int32 dwReserved2;
        }
    }
}
