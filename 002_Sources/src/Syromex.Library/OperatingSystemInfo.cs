using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;
using ZALRELIN.Common;
namespace Syromex.Library {
    public static class OperatingSystemInfo {
        /// <summary>
        ///  Specifies the OS version
        /// </summary>
        public static readonly FriendlyOSVersion SysVersion;
        /// <summary>
        ///  Specifies whether the OS is Windows Vista or newer
        /// </summary>
        public static readonly bool IsVistaOrNewer;
        /// <summary>
        ///  Specifies whether the OS is Windows 7 or newer
        /// </summary>
        public static readonly bool IsWinSevenOrNewer;
        /// <summary>
        ///  Specifies whether the OS is Windows 8 or newer
        /// </summary>
        public static readonly bool IsWin8OrNewer;
        /// <summary>
        ///  Specifies whether the running platform is Windows
        /// </summary>
        public static readonly bool IsWindowsOS;
        /// <summary>
        ///  Specifies whether the process is 64-bit while native pointers are 32-bit or smaller
        /// </summary>
        public static readonly bool IsWin64ProcessType;
        /// <summary>
        ///  Specifies whether the default system character size is larger than one byte
        /// </summary>
        public static readonly bool IsUnicodeCharSet;
        /// <summary>
        ///  Specifies whether the running operating system is Linux
        /// </summary>
        public static readonly bool IsNixOS;
        public static readonly bool IsMacOSX;
        public static readonly bool IsMacOSXTenPlus;
        public static readonly bool IsMacOSXElevenPlus;
        public static readonly bool IsMacOSXTwelvePlus;
        /// <summary>
        ///  Specifies the architecture of current process
        /// </summary>
        public static readonly OSArchitecture ProcessArch;
        /// <summary>
        ///  Specifies the processor architecture of current operating system
        /// </summary>
        public static readonly ProcessorArchitecture OSArch;
        /// <summary>
        ///  Specifies the Windows NT product type (workstation or server)
        /// </summary>
        public static WinNTType NTProductType { get; private set; }
        /// <summary>
        ///  Retrieves information about the current system
        /// </summary>
        /// <param name="SystemInfo">A reference to a structure that receives information about the current system</param>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO SystemInfo);
        /// <summary>
        ///  A pointer to an OSVERSIONINFO or OSVERSIONINFOEX structure that contains the version information about the currently running operating system.
        ///  </summary>
        /// <param name="osVersionInfo">A pointer to an OSVERSIONINFO or OSVERSIONINFOEX structure that contains the version information about the currently running operating system.</param>
        /// <returns>
        ///  If the function succeeds, the return value is a nonzero value.
        ///  If the function fails, the return value is zero.
        /// </returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);
        /// <summary>
        ///  Loads the specified module into the address space of the calling process. The specified module may cause other modules to be loaded.
        /// </summary>
        /// <param name="lpLibFileName">Name of the module</param>
        /// <returns>Returns the module handle</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern System.IntPtr LoadLibrary(string lpLibFileName);
        /// <summary>
        ///  Retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).
        /// </summary>
        /// <param name="hModule">Handle to the DLL module</param>
        /// <param name="lpProcName">Function name</param>
        /// <returns>Returns the function pointer (function address)</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern System.IntPtr GetProcAddress(System.IntPtr hModule, string lpProcName);
        /// <summary>
        ///  Frees the loaded dynamic-link library (DLL) module and, if necessary, decrements its reference count.
        /// </summary>
        /// <param name="hModule">Handle to the loaded DLL module</param>
        /// <returns>If the function succeeds, the return value is nonzero. If the function fails, the return value is zero.</returns>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(System.IntPtr hModule);
        /// <summary>
        /// The uname() function shall store information identifying the current system in the structure pointed to by buf.
        /// </summary>
        [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int uname([MarshalAs(UnmanagedType.LPStr)] StringBuilder buf);
        static OperatingSystemInfo() {
            OperatingSystemInfo.IsUnicodeCharSet = System.Runtime.InteropServices.Marshal.SystemDefaultCharSize > 1;
            OperatingSystemInfo.IsWindowsOS = System.Environment.OSVersion.Platform < System.PlatformID.Unix;
            OperatingSystemInfo.IsMacOSX = System.Environment.OSVersion.Platform == System.PlatformID.MacOSX;
            if (!OperatingSystemInfo.IsWindowsOS) {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(8192);
                OperatingSystemInfo.uname(sb);
                string osname = sb.ToString();
                if (osname != null) {
                    if (string.Equals(osname, SystemConstants.SYSTEM_APPLE)) {
                        OperatingSystemInfo.IsMacOSX = true;
                        OperatingSystemInfo.SysVersion = FriendlyOSVersion.MaxOSX;
                        System.Version v = System.Environment.OSVersion.Version;
                        OperatingSystemInfo.IsMacOSXTenPlus = v.Major >= 10;
                        OperatingSystemInfo.IsMacOSXElevenPlus = v.Major >= 11;
                        OperatingSystemInfo.IsMacOSXTwelvePlus = v.Major >= 12;
                    }
                    else if (string.Equals(osname, SystemConstants.SYSTEM_LINUX)) {
                        OperatingSystemInfo.IsNixOS = true;
                        OperatingSystemInfo.SysVersion = FriendlyOSVersion.Linux;
                    }
                    else if (string.Equals(osname, SystemConstants.SYSTEM_BSD)) {
                        OperatingSystemInfo.SysVersion = FriendlyOSVersion.FreeBSD;
                    }
                    else {
                        OperatingSystemInfo.SysVersion = FriendlyOSVersion.Unix;
                    }
                }
                else {
                    OperatingSystemInfo.SysVersion = FriendlyOSVersion.Unix;
                }
                OperatingSystemInfo.IsWin64ProcessType = false;
                OperatingSystemInfo.OSArch = RuntimeInformation.OSArchitecture == Architecture.X64 ? ProcessorArchitecture.AMD64 : RuntimeInformation.OSArchitecture == Architecture.X86 ? ProcessorArchitecture.X86 : ProcessorArchitecture.Unknown;
                int i = System.IntPtr.Size;
                switch (i) {
                    case 2:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch16Bit;
                        break;
                    }
                    case 4:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch32Bit;
                        break;
                    }
                    case 8:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch64Bit;
                        break;
                    }
                    default:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.ArchUnknown;
                        break;
                    }
                }
            }
            else {
                SYSTEM_INFO systemInfo = new SYSTEM_INFO();
                OperatingSystemInfo.GetNativeSystemInfo(ref systemInfo);
                OperatingSystemInfo.OSArch = (ProcessorArchitecture)systemInfo.wProcessorArchitecture;
                OperatingSystemInfo.EnsureUniversalOperatingSystem(ref OperatingSystemInfo.SysVersion);
                OperatingSystemInfo.IsVistaOrNewer = OperatingSystemInfo.SysVersion >= FriendlyOSVersion.Vista;
                OperatingSystemInfo.IsWinSevenOrNewer = OperatingSystemInfo.SysVersion >= FriendlyOSVersion.Win7;
                OperatingSystemInfo.IsWin8OrNewer = OperatingSystemInfo.SysVersion >= FriendlyOSVersion.Win8;
                System.UInt16 pointerSize = (System.UInt16)System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.UIntPtr));
                switch (pointerSize) {
                    case 2:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch16Bit;
                        break;
                    }
                    case 4:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch32Bit;
                        break;
                    }
                    case 8:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.Arch64Bit;
                        break;
                    }
                    default:
                    {
                        OperatingSystemInfo.ProcessArch = OSArchitecture.ArchUnknown;
                        break;
                    }
                }
                OperatingSystemInfo.IsWin64ProcessType = OperatingSystemInfo.ProcessArch == OSArchitecture.Arch64Bit && System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.UIntPtr)) <= 4;
            }
        }
        /// <summary>
        ///  Specifies whether the current process is 64 bits
        /// </summary>
        /// <returns>Returns true if the current process is 64 bits, false otherwise</returns>
        public static bool Is64BitProcess() {
            return OperatingSystemInfo.ProcessArch == OSArchitecture.Arch64Bit;
        }

        #region WindowsIdentity

        /// <summary>
        ///  Checks the current user to see whether its member of the Administrators group or not.
        /// </summary>
        public static bool IsAdministrator {
            get {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
        
        #endregion
        
        #region Private members
        /// <summary>
        ///  Determines the friendly OS version. On Windows the version reported
        ///  by kernel32.dll is preferred over the one reported by the runtime.
        /// </summary>
        /// <param name="SysVersion">A friendly OS version</param>
        private static void EnsureUniversalOperatingSystem(ref FriendlyOSVersion SysVersion) {
            // Try getting it through OS info
            System.OperatingSystem os = System.Environment.OSVersion;
            if (OperatingSystemInfo.IsWindowsOS) {
                System.OperatingSystem kernelOs;
                if (OperatingSystemInfo.GetVersionFromKernel32(out kernelOs)) {
                    os = kernelOs;
                }
            }
            // Determine the OS
            switch (os.Platform) {
                // Windows 95, Windows 98 or Windows ME.
                case System.PlatformID.Win32Windows: {
                    int wMinor = os.Version.Minor;
                    switch (wMinor) {
                        case 0: {
                            SysVersion = FriendlyOSVersion.Win95;
                            break;
                        }
                        case 10: {
                            SysVersion = FriendlyOSVersion.Win98;
                            break;
                        }
                        case 90: {
                            SysVersion = FriendlyOSVersion.WinME;
                            break;
                        }
                    }
                    break;
                }
                // Windows NT
                case System.PlatformID.Win32NT: {
                    int wMajor = os.Version.Major;
                    switch (wMajor) {
                        case 3: {
                            SysVersion = FriendlyOSVersion.NT351;
                            break;
                        }
                        case 4: {
                            SysVersion = FriendlyOSVersion.NT40;
                            break;
                        }
                        case 5: {
                            int wMinor = os.Version.Minor;
                            switch (wMinor) {
                                case 0: {
                                    SysVersion = FriendlyOSVersion.Win2K;
                                    break;
                                }
                                case 1: {
                                    SysVersion = FriendlyOSVersion.XP;
                                    break;
                                }
                                // Windows XP 64bit and Windows Server 2003 have this minor
                                default: {
                                    // WinXP 64
                                    if (OperatingSystemInfo.NTProductType == WinNTType.WorkStation) {
                                        SysVersion = FriendlyOSVersion.XP;
                                    }
                                    // Win2003
                                    else {
                                        SysVersion = FriendlyOSVersion.Win2003;
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                        case 6: {
                            switch (os.Version.Minor) {
                                // Windows Vista or Windows Server 2008
                                case 0: {
                                    if (NTProductType == WinNTType.WorkStation)
                                        SysVersion = FriendlyOSVersion.Vista;
                                    else
                                        SysVersion = FriendlyOSVersion.Win2008;
                                    break;
                                }
                                // Windows 7 or Windows Server 2008 R2
                                case 1: {
                                    if (NTProductType == WinNTType.WorkStation)
                                        SysVersion = FriendlyOSVersion.Win7;
                                    else
                                        SysVersion = FriendlyOSVersion.Win2008R2;
                                    break;
                                }
                                // Windows 8 or Windows Server 2012
                                case 2: {
                                    SysVersion = FriendlyOSVersion.Win8;
                                    break;
                                }
                                // Windows 8.1 or Windows Server 2012 R2
                                case 3: {
                                    SysVersion = FriendlyOSVersion.Win81;
                                    break;
                                }
                                case 4: {
                                    SysVersion = FriendlyOSVersion.Win10;
                                    break;
                                }
                                // Later versions
                                default: {
                                    SysVersion = FriendlyOSVersion.WinNewer;
                                    break;
                                }
                            }
                            break;
                        }
                        case 10: {
                            SysVersion = FriendlyOSVersion.Win10;
                            break;
                        }
                        // Later versions
                        default: {
                            SysVersion = FriendlyOSVersion.WinNewer;
                            break;
                        }
                    }
                    break;
                }
            }
        }
        public static int GetProcessArchitecture() {
            int result = -1;
            switch (OperatingSystemInfo.OSArch) {
                case ProcessorArchitecture.AMD64: {
                    result = 1;
                    break;
                }
                case ProcessorArchitecture.IA64: {
                    result = 2;
                    break;
                }
                default: {
                    result = 0;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        ///  Gets the OS version through kernel32.dll
        /// </summary>
        /// <param name="osInfo">A reference to System.OperatingSystem struct will holds OS information (optional)</param>
        /// <returns>True if succeeded getting OS information, False otherwise</returns>
        private static bool GetVersionFromKernel32(out System.OperatingSystem osInfo) {
            osInfo = null;
            System.IntPtr hKernel32 = OperatingSystemInfo.LoadLibrary(SystemConstants.KERNEL32_MODULE);
            // Ensure successfully loaded the library
            if (hKernel32 != System.IntPtr.Zero) {
                try {
                    System.IntPtr pGetVerEx = OperatingSystemInfo.GetProcAddress(hKernel32, SystemConstants.GETVERSIONEX_FUNCTION);
                    OperatingSystemInfo.GetVersionExDel getVerEx = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pGetVerEx, typeof(OperatingSystemInfo.GetVersionExDel)) as OperatingSystemInfo.GetVersionExDel;
                    if (getVerEx != null) {
                        OperatingSystemInfo.OSVERSIONINFOEX osVersionInfo = new OperatingSystemInfo.OSVERSIONINFOEX();
                        osVersionInfo.dwOSVersionInfoSize = (System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(osVersionInfo);
                        System.Int32 ret = getVerEx(ref osVersionInfo);
                        if (ret != 0) {
                            OperatingSystemInfo.NTProductType = (WinNTType)osVersionInfo.wProductType;
                            osInfo = new System.OperatingSystem((System.PlatformID)osVersionInfo.dwPlatformId, new System.Version((System.Int32)osVersionInfo.dwMajorVersion, (System.Int32)osVersionInfo.dwMinorVersion, (System.Int32)osVersionInfo.dwBuildNumber, (System.Int32)osVersionInfo.wReserved));
                            return true;
                        }
                    }
                }
                catch (System.Exception ex) {
                    Tracer.TraceError(SystemConstants.GETVERSIONEX_FUNCTION_FAIL_ERR, ex);
                }
                finally {
                    OperatingSystemInfo.FreeLibrary(hKernel32);
                }
            }
            return false;
        }
        /// <summary>
        ///  Contains operating system version information. The information includes major and minor version numbers, 
        ///  a build number, a platform identifier, and information about product suites and the latest Service Pack 
        ///  installed on the system.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct OSVERSIONINFOEX {
            /// <summary>
            /// The size of the structure, in bytes. (MUST SET PROPERLY)
            /// </summary>
            public System.UInt32 dwOSVersionInfoSize;
            /// <summary>
            /// The major version number of the operating system.
            /// </summary>
            public System.UInt32 dwMajorVersion;
            /// <summary>
            /// The minor version number of the operating system.
            /// </summary>
            public System.UInt32 dwMinorVersion;
            /// <summary>
            /// The build number of the operating system.
            /// </summary>
            public System.UInt32 dwBuildNumber;
            /// <summary>
            /// The operating system platform.
            /// </summary>
            public System.UInt32 dwPlatformId;
            /// <summary>
            /// A null-terminated string, such as "Service Pack 3", that indicates the latest Service Pack installed on the system. 
            /// If no Service Pack has been installed, the string is empty.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            /// <summary>
            /// The major version number of the latest Service Pack installed on the system.
            /// </summary>
            public System.UInt16 wServicePackMajor;
            /// <summary>
            /// The minor version number of the latest Service Pack installed on the system.
            /// </summary>
            public System.UInt16 wServicePackMinor;
            /// <summary>
            /// A bit mask that identifies the product suites available on the system.
            /// </summary>
            public System.UInt16 wSuiteMask;
            /// <summary>
            /// Any additional information about the system.
            /// </summary>
            public System.Byte wProductType;
            /// <summary>
            /// Reserved for future use.
            /// </summary>
            public System.Byte wReserved;
        }
        /// <summary>
        ///  Delegate used to call "GetVersionEx" through a function pointer obtained from kernel32.dll
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate System.Int32 GetVersionExDel(ref OperatingSystemInfo.OSVERSIONINFOEX osInfo);
        #endregion
    }
}
