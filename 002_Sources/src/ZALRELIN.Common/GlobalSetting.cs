/*
 * Shared definitions for the program: an interface for items that report their remaining time once
 * started, enums for log levels, memory protection and section flags, operating-system and
 * processor kinds, stream buffering, time-estimating modes, mail options and stretch modes, and a
 * structure for native system information.
 */
using System;

namespace ZALRELIN.Common
{
    public interface ITimeEstimatingItem
    {
        void Start();
        void Start(DateTime startTime);
        void Stop();
        TimeSpan RemainingTime { get; }
    }

    /// <summary>
    /// Each level is its own bit so levels can be combined: ErrorTrace is Error plus Trace (0x10 |
    /// 0x01), Default is Error, Warn and Trace (0x10 | 0x08 | 0x01 = 0x19), and All sets all five
    /// bits (0x1f).
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        None = 0x00000000,
        Trace = 0x00000001,
        Debug = 0x00000002,
        Info = 0x00000004,
        Warn = 0x00000008,
        Error = 0x00000010,
        ErrorTrace = 0x00000011,
        Default = 0x00000019,
        All = 0x0000001f
    }

    public enum ProtectionTypes { PageReadOnly = 0x00000002, PageReadWrite = 0x00000004, PageWriteCopy = 0x00000008 };
    public enum SectionTypes { SecReserve = 0x04000000, SecCommit = 0x08000000, SecImage = 0x01000000, SecNoCache = 0x10000000 };

    public enum OSBits
    {
        Unknown = 0,
        OS16Bits = 1,
        OS32Bits = 2,
        OS64Bits = 3
    }
    public enum WindowsProductType
    {
        NTWorkStation = 1,
        NTDomainController = 2,
        NTServer = 3
    }
    public enum ProcessorArchitecture
    {
        X86 = 0,
        IA64 = 6,
        AMD64 = 9,
        Unknown = 0xffff
    }
    public enum OSArchitecture
    {
        ArchUnknown = 0,
        Arch16Bit = 1,
        Arch32Bit = 2,
        Arch64Bit = 3
    }
    public enum WinNTType
    {
        WorkStation = 1,
        DomainController = 2,
        Server = 3
    }
    /// <summary>
    /// Members take implicit values counting up from 0, so inserting one shifts the value of every
    /// member after it.
    /// </summary>
    public enum FriendlyOSVersion
    {
        Win95, Win98, WinME, NT351, NT40, Win2K, XP, Win2003, Vista, Win2008, Win7, Win2008R2, Win8, Win81, Win10, WinNewer,
        Unix, Linux, FreeBSD, MaxOSX
    }
    /// <summary>
    /// The field order and widths follow the Windows SYSTEM_INFO structure, and the IntPtr members
    /// change size with process bitness, so the fields must not be reordered or retyped.
    /// </summary>
    public struct SYSTEM_INFO
    {
        public short wProcessorArchitecture;
        public short wReserved;
        public int dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public IntPtr dwActiveProcessorMask;
        public int dwNumberOfProcessors;
        public int dwProcessorType;
        public int dwAllocationGranularity;
        public short wProcessorLevel;
        public short wProcessorRevision;
    }

    public enum StreamBufferedLevel
    {
        None = 0,
        Block = 1,
        Full = 2,
        NoNeed = 3
    }


    public enum TimeEstimatingMode
    {
        Sequential,
        Intermittently
    }


    /// <summary>
    /// Default is zero and so means no option is set; ZipAttachment is a separate bit that can be
    /// combined with others.
    /// </summary>
    [Flags]
    public enum SendMailOptions
    {
        Default = 0,
        ZipAttachment = 1
    }

    public enum StretchSizeMode
    {
        Normal = 0,
        Stretch = 1,
        Center = 2,
        Zoom = 3,
        PanScan = 4
    }
}
