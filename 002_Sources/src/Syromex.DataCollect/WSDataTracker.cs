/*
 * Wraps a native data-collection library for recording usage events from managed code. The
 * constructor only stores identity, version, language and path values, and Init must run first: it
 * passes the log directory and brand to data_init, then sends machine and application details to
 * data_base_info. Those details are gathered by the private properties at call time. DataEvent
 * then forwards events and Stop calls data_stop, and each native call is wrapped so that
 * exceptions such as a missing DLL or entry point are traced rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using ZALRELIN.Common;

namespace Syromex.DataCollect
{
    public class WSDataTracker
    {
        #region DataTracker
        /// <summary>
        /// Return codes of the native library. Unassigned members count on from the previous value,
        /// so DATA_DIR is 102 and DATA_MEM is 202. Only DATA_SUCESS is compared anywhere here.
        /// </summary>
        private enum DATA_RET
        {
            DATA_SUCESS = 0,
            DATA_RE_INIT = 101,
            DATA_DIR,
            DATA_LACK_INFO,
            DATA_INVALID_SEG,
            DATA_NEED_INIT,
            DATA_NEED_BASE_INFO,
            DATA_BASE_EXT,
            DATA_THREAD = 201,
            DATA_MEM,
            DATA_FILE,
            DATA_SERVER_RET,
            DATA_NET,
            DATA_ANA_CNF,
            DATA_NOT_READY,
            DATA_FULL,
            DATA_OFF,
            DATA_EXCEPT,
            DATA_ERR = 301,
        };
        string trackId;
        int pid;
        string appVersion;
        string logPath;
        string brand;
        string appLanguage;
        public WSDataTracker(string trackid, int pid, string appVersion, string appLanguage, string logPath, string brand)
        {
            this.trackId = trackid;
            this.pid = pid;
            this.appVersion = appVersion;
            this.appLanguage = appLanguage;
            this.logPath = logPath;
            this.brand = brand;
        }
        public void Init()
        {          
            // The boolean result is not checked, so base info is sent even if data_init failed.
            NativeMethods.Init(logPath, brand);
            // Arguments are passed positionally and must stay in the order of data_base_info's
            // parameters. pSource and uid take the wrapper's defaults.
            int ret = NativeMethods.InitBaseInfo(trackId, pid, AppVersion, TimeZone, IpAddress, appLanguage, "Windows", Version, OsBit, CultureInfo.CurrentCulture.ThreeLetterISOLanguageName, InstallTime);
            // Any other result, including -1 from the wrapper's exception path, is not traced.
            if (ret == (int)DATA_RET.DATA_SUCESS)
            {
                Trace.WriteLine("InitDataBaseInfo Success");
            }
        }

        public void Stop()
        {
            NativeMethods.Stop();
        }
        public void DataEvent(string type, string action, string label = "", int value = 0)
        {
            NativeMethods.DataEvent(type, action, label, value);
        }
        #endregion

        #region private
        /// <summary>
        /// Strings are marshalled as null-terminated ANSI strings, and Cdecl must match how the
        /// native exports were built, or the stack is unbalanced on return.
        /// </summary>
        class NativeMethods
        {
            const string DataCollectDllName = "data_api.dll";
            [DllImport(DataCollectDllName, EntryPoint = "data_init", CallingConvention = CallingConvention.Cdecl)]
            static extern int data_init([MarshalAs(UnmanagedType.LPStr)]string dir, [MarshalAs(UnmanagedType.LPStr)] string brand);
            public static bool Init(string dir, string brand)
            {
                try
                {
                    // Success means exactly 0. Every other code, and any exception, yields false.
                    return data_init(dir, brand) == (int)DATA_RET.DATA_SUCESS;
                }
                catch (Exception ex)
                {
                    Syromex.Library.Tracer.TraceError("[data_init] - data_init Exception: ", ex);
                    return false;
                }
            }

            [DllImport(DataCollectDllName, EntryPoint = "data_stop", CallingConvention = CallingConvention.Cdecl)]
            static extern void data_stop();
            public static void Stop()
            {
                try
                {
                    data_stop();
                }
                catch (Exception e)
                {
                    Syromex.Library.Tracer.TraceError("[data_stop]---data_stop Exception", e);
                }
            }

            [DllImport(DataCollectDllName, EntryPoint = "data_base_info", CallingConvention = CallingConvention.Cdecl)]
            static extern int data_base_info([MarshalAs(UnmanagedType.LPStr)]string trackid,
                int pid, 
                [MarshalAs(UnmanagedType.LPStr)]string pver,
                int tzone, 
                [MarshalAs(UnmanagedType.LPStr)]string ip, 
                [MarshalAs(UnmanagedType.LPStr)]string lang,
                [MarshalAs(UnmanagedType.LPStr)]string os_name, 
                [MarshalAs(UnmanagedType.LPStr)]string os_ver, 
                int os_bit, 
                [MarshalAs(UnmanagedType.LPStr)]string os_lang,
                int install_time, 
                [MarshalAs(UnmanagedType.LPStr)]string psource,
                [MarshalAs(UnmanagedType.LPStr)]string uid);
            public static int InitBaseInfo(string trackid, int pid, string pver, int zone, string ip, string lang, string osName, string osVersion, int osBit, string osLanguage, int installTime, string pSource = "", string uid = "")
            {
                try
                {
                    return data_base_info(trackid, pid, pver, zone, ip, lang, osName, osVersion, osBit, osLanguage, installTime, pSource, uid);
                }
                catch (Exception e)
                {
                    Syromex.Library.Tracer.TraceError("[data_base_info]---data_base_info Exception", e);
                    // -1 is outside DATA_RET, so a caller can tell a managed-side failure apart
                    // from a native error code.
                    return -1;
                }
            }

            [DllImport(DataCollectDllName, EntryPoint = "data_event", CallingConvention = CallingConvention.Cdecl)]
            static extern void data_event([MarshalAs(UnmanagedType.LPStr)]string type, [MarshalAs(UnmanagedType.LPStr)]string action,
                [MarshalAs(UnmanagedType.LPStr)]string label, int value);
            public static void DataEvent(string type, string action, string label = "", int value = 0)
            {
                try
                {
                    data_event(type, action, label, value);
                }
                catch (Exception e)
                {
                    Syromex.Library.Tracer.TraceError("[data_event]---data_event Exception", e);
                }               
            }
        }

        /// <summary>
        /// Resolves the machine's own host name through DNS and takes the first listed address,
        /// which may be IPv4 or IPv6 depending on the resolver's order. An empty list throws
        /// IndexOutOfRangeException, which the bare catch turns into "unknown" like any lookup
        /// failure.
        /// </summary>
        string IpAddress
        {
            get
            {
                string localIp = string.Empty;
                try {
                    IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                    IPAddress ipAddress = ipHost.AddressList[0];
                    localIp = ipAddress.ToString();
                    return localIp;
                }
                catch
                {
                    return "unknown";
                }
            }
        }

        int TimeZone
        {
            get
            {
                try
                {
                    // The single-character custom "%z" gives the UTC offset in whole hours without
                    // padding, such as "+8" or "-5", which parse to 8 and -5. The minutes of an
                    // offset like +05:30 are dropped, giving 5.
                    string zone = DateTime.Now.ToString("%z");
                    int ret = 0;
                    // If parsing fails, ret stays 0. The catch returns 1 instead.
                    int.TryParse(zone, out ret);
                    return ret;
                }
                catch
                {
                    return 1;
                }
            }
        }
        string Version
        {
            get {
                try
                {
                    // ToString(2) keeps only major and minor, e.g. "10.0".
                    return Environment.OSVersion.Version.ToString(2);
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Seconds since 1970-01-01 of the log directory's UTC creation time. If the directory does
        /// not exist, the current UTC time is used instead.
        /// </summary>
        int InstallTime
        {
            get {
                try
                {
                    long ticks= DateTime.UtcNow.Ticks;
                    if (Directory.Exists(logPath))
                    {
                        DirectoryInfo di = new DirectoryInfo(logPath);
                        ticks = di.CreationTimeUtc.Ticks;
                    }
                    // There are 10,000,000 ticks per second, so a difference of 15,000,000,000
                    // ticks becomes 1500 seconds.
                    return (int)((ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks) / 10000000);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        int OsBit
        {
            get {
                // Reports 64 when the library flag is true, and 32 otherwise.
                if (Syromex.Library.OperatingSystemInfo.IsWin64ProcessType)
                {
                    return 64;
                }
                return 32;
            }
        }
        string AppVersion
        {
            get {
                try
                {
                    Version v = new Version(appVersion);
                    return v.ToString(3);
                }
                catch (Exception)
                {
                    return "9.0.0";
                }
            }
        }
        #endregion
    }
}
