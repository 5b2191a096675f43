/*
 * Declares shared types for this utilities namespace: generic delegate shapes for callbacks and
 * task predicates, many integer and bit-flag enums, two COM interface definitions and a
 * sequentially laid out native struct. None of these types holds state or runs logic; other code
 * uses them as parameter, return and field types. The COM interfaces and the struct depend on
 * exact member order and marshaling attributes, so reordering their members changes the native
 * contract. Several enums hold bit flags or aliases that share a number, which matters when
 * combining, testing or printing them.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ZALRELIN.Device;

namespace ZALRELIN.Utilities
{
    /// <summary>
    /// The out modifier on TResult and the in modifiers on the parameters make these variant for
    /// reference types, so a Function&lt;object, string&gt; can be assigned where a
    /// Function&lt;string, object&gt; is expected.
    /// </summary>
    public delegate TResult Function<out TResult>();
    public delegate TResult Function<in T1, out TResult>(T1 arg1);
    public delegate TResult Function<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
    public delegate TResult Function<in T1, in T2, in T3, in T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate TResult Function<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
    public delegate TResult Function<in T1, in T2, in T3, in T4, in T5, in T6, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
    public delegate TResult Function<in T1, in T2, in T3, in T4, in T5, in T6, in T7, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7);
    public delegate TResult Function<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8);
    public delegate TResult Function<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9);

    /// <summary>
    /// Each predicate gets the AsyncTask under test first and then its extra arguments, so one body
    /// can examine the task and its context together.
    /// </summary>
    public delegate bool TaskPredicate(AsyncTask task);
    public delegate bool TaskPredicate<in T1>(AsyncTask task, T1 arg1);
    public delegate bool TaskPredicate<in T1, in T2>(AsyncTask task, T1 arg1, T2 arg2);
    public delegate bool TaskPredicate<in T1, in T2, in T3>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6, in T7>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8);
    public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9>(AsyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9);

    public delegate bool TaskUserStateHandler(AsyncTask sender, object userState);

    /// <summary>
    /// Factory shape that builds an IAsyncTask from the device layer's expected state, load kind
    /// and completion callback, plus an opaque userState object.
    /// </summary>
    public delegate IAsyncTask CreateTaskHandler(ZALRELIN.Device.ExpectTaskState taskState, ZALRELIN.Device.SyncLoadKind loadkind, ZALRELIN.Device.SyncCompletedHandler completed, object userState);

    /// <summary>
    /// Idle is 0, so default(TaskState) and a zero-initialized field both read as Idle.
    /// </summary>
    public enum TaskState : int
    {
        Idle = 0,
        Queued = 1,
        Running = 2,
        Completed = 3,
        Failed = 4,
    }

    public enum ShareOption : int
    {
        None = 0,
        Exclusive = 512,
        Shared = 256,
    }

    /// <summary>
    /// Values equal the pixel heights they name, so (int)VideoHeight.P360 is 360; casting an int
    /// such as 480 does not throw but matches no member.
    /// </summary>
    public enum VideoHeight : int
    {
        P144 = 144,
        P240 = 240,
        P360 = 360,
        P720 = 720,
    }

    public enum StatFlag : int
    {
        Default = 0,
        NoName = 1,
    }

    /// <summary>
    /// Each value is in kilobits per second, so bits per second is value times 1000, e.g. Kbps128
    /// gives 128000.
    /// </summary>
    public enum AudioBitrate : int
    {
        Kbps64 = 64,
        Kbps96 = 96,
        Kbps128 = 128,
        Kbps160 = 160,
        Kbps190 = 190,
        Kbps256 = 256,
        Kbps312 = 312,
    }

    public enum SampleRate : int
    {
        Hz22050 = 22050,
        Hz32000 = 32000,
        Hz44100 = 44100,
        Hz48000 = 48000,
    }

    /// <summary>
    /// Mono and One, and Stereo and Two, share values, so they compare equal, but ToString on 1 may
    /// return either name.
    /// </summary>
    public enum AudioChannels : int
    {
        Mono = 1,
        Stereo = 2,
        One = 1,
        Two = 2,
    }

    /// <summary>
    /// Default is 21 = Bit0|Bit2|Bit4 (1+4+16), and Extended is 23, which is Default plus Bit1 (2).
    /// </summary>
    [Flags]
    public enum ItemOptions : uint
    {
        Bit0 = 1u,
        Bit1 = 2u,
        Bit2 = 4u,
        Bit3 = 8u,
        Bit4 = 16u,
        Bit5 = 32u,
        Bit6 = 64u,
        Bit7 = 128u,
        Bit8 = 256u,
        Bit9 = 512u,
        Bit10 = 1024u,
        Bit11 = 2048u,
        Bit12 = 4096u,
        Bit13 = 8192u,
        Bit14 = 16384u,
        Bit15 = 32768u,
        Bit16 = 65536u,
        Bit17 = 131072u,
        Bit18 = 262144u,
        Bit19 = 524288u,
        Default = 21u,
        Extended = 23u,
    }

    /// <summary>
    /// None is the empty set, so test a bit with (value &amp; Option2) != 0; HasFlag(None) is true
    /// for any value.
    /// </summary>
    [Flags]
    internal enum LoadOptions : uint
    {
        None = 0u,
        Option1 = 1u,
        Option2 = 2u,
        Option3 = 4u,
        Option4 = 8u,
    }

    /// <summary>
    /// PreserveSig keeps the raw HRESULT as the int return, so callers must check it, and instance
    /// is only meaningful when that result signals success; riid is marshaled as a pointer to the
    /// GUID.
    /// </summary>
    [ComImport]
    [Guid("00000001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClassFactory
    {
        [PreserveSig]
        int CreateInstance([MarshalAs(UnmanagedType.Interface)] object outer, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out object instance);

        [PreserveSig]
        int LockServer(bool lockServer);
    }

    /// <summary>
    /// Member order defines the vtable slots after IUnknown, so methods must stay in this sequence.
    /// Without PreserveSig, a failing HRESULT surfaces as an exception rather than a return code.
    /// </summary>
    [ComVisible(true)]
    [Guid("0000000C-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComStream
    {
        int Read([In] IntPtr buffer, [In] int count);

        int Write([In] IntPtr buffer, [In] int count);

        [return: MarshalAs(UnmanagedType.I8)]
        long Seek([In] [MarshalAs(UnmanagedType.I8)] long offset, [In] SeekOrigin origin);

        void SetSize([In] [MarshalAs(UnmanagedType.I8)] long libNewSize);

        [return: MarshalAs(UnmanagedType.I8)]
        long CopyTo([In] [MarshalAs(UnmanagedType.Interface)] IComStream target, [In] [MarshalAs(UnmanagedType.I8)] long count, ref long written);

        void Commit([In] int grfCommitFlags);

        void Revert();

        void LockRegion([In] [MarshalAs(UnmanagedType.I8)] long libOffset, [In] [MarshalAs(UnmanagedType.I8)] long cb, [In] int dwLockType);

        void UnlockRegion([In] [MarshalAs(UnmanagedType.I8)] long libOffset, [In] [MarshalAs(UnmanagedType.I8)] long cb, [In] int dwLockType);

        void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pStatstg, [In] int grfStatFlag);

        [return: MarshalAs(UnmanagedType.Interface)]
        IComStream Clone();
    }

    /// <summary>
    /// Each byte packs two fields: the low nibble is read with LowMask and the high nibble with
    /// HighMask, e.g. 0x23 &amp; LowMask is 3 (Type3) and 0x23 &amp; HighMask is 32 (High2). None
    /// and Empty are both 0.
    /// </summary>
    internal enum RecordType : byte
    {
        None = 0,
        Empty = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type8 = 8,
        Type9 = 9,
        LowMask = 15,
        High1 = 16,
        High2 = 32,
        High3 = 48,
        High4 = 64,
        High5 = 80,
        High6 = 96,
        High7 = 112,
        High8 = 128,
        High10 = 160,
        High12 = 192,
        High13 = 208,
        HighMask = 240,
    }

    internal enum ParseMode : int
    {
        None = 0,
        Partial = 1,
        Full = 2,
    }

    /// <summary>
    /// Values 0, 1 and 2 have the same numbers as SeekOrigin's Begin, Current and End, so a cast
    /// between the two keeps the meaning.
    /// </summary>
    public enum StreamSeek : int
    {
        Set = 0,
        Current = 1,
        End = 2,
    }

    internal enum OperationKind : int
    {
        None = 0,
        Read = 1,
        Write = 2,
        Copy = 3,
        Move = 4,
        Delete = 5,
        Rename = 6,
    }

    /// <summary>
    /// Numbering starts at 1, so default(StorageType) is 0, which names no member.
    /// </summary>
    public enum StorageType : int
    {
        Storage = 1,
        Stream = 2,
        LockBytes = 3,
        Property = 4,
    }

    public enum CommitFlags : int
    {
        OnlyIfCurrent = 2,
        DangerouslyCommitMerelyToDiskCache = 4,
        Consolidate = 8,
    }

    internal enum TransferStage : int
    {
        None = 0,
        Starting = 1,
        Transferring = 2,
        Finishing = 3,
        Done = 4,
    }

    public enum LockType : int
    {
        Write = 1,
        Exclusive = 2,
        OnlyOnce = 4,
    }

    /// <summary>
    /// Each value is a single high bit, e.g. SequentialScan is 0x08000000; without [Flags], a
    /// combined value prints as a plain number.
    /// </summary>
    public enum FileFlags : int
    {
        SequentialScan = 134217728,
        PosixSemantics = 16777216,
        RandomAccess = 268435456,
        DeleteOnClose = 67108864,
    }

    /// <summary>
    /// Each member is a distinct power of two, listed out of numeric order; without [Flags],
    /// Flag1|Flag32 prints as 33.
    /// </summary>
    internal enum AttributeFlags : int
    {
        None = 0,
        Flag1 = 1,
        Flag32 = 32,
        Flag64 = 64,
        Flag128 = 128,
        Flag256 = 256,
        Flag2048 = 2048,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag8192 = 8192,
        Flag4096 = 4096,
    }

    /// <summary>
    /// ReadWrite is Read|Write (4+2 = 6), so it passes a bit test for either one.
    /// </summary>
    public enum FileMapAccess : int
    {
        Copy = 1,
        Read = 4,
        Write = 2,
        ReadWrite = 6,
        AllAccess = 983071,
    }

    public enum ConnectionState : int
    {
        None = 0,
        Connecting = 1,
        Connected = 2,
        Disconnected = 3,
    }

    /// <summary>
    /// Low starts at 1, so default(Priority) is 0 and matches no named level; ordering comparisons
    /// follow the ints 1 to 3.
    /// </summary>
    public enum Priority : int
    {
        Low = 1,
        Normal = 2,
        High = 3,
    }

    /// <summary>
    /// Combined17 and Combined17Alt are both Flag1|Flag16 (1+16), and All is 31, the OR of all five
    /// single flags.
    /// </summary>
    [Flags]
    public enum ContentFlags : int
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Combined17 = 17,
        Combined17Alt = 17,
        All = 31,
    }

    public enum ProcessorArchitecture : int
    {
        Intel = 0,
        Ia64 = 6,
        Amd64 = 9,
        Unknown = 65535,
    }

    public enum ResultKind : int
    {
        None = 0,
        Success = 1,
        Failure = 2,
    }

    /// <summary>
    /// Sequential layout makes field order the native layout. The three IntPtr fields are 4 or 8
    /// bytes depending on process bitness, so offsets of the later fields and the struct size
    /// differ between 32-bit and 64-bit processes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemInfo
    {
        public short ProcessorArchitecture;
        public short Reserved;
        public int PageSize;
        public IntPtr MinimumApplicationAddress;
        public IntPtr MaximumApplicationAddress;
        public IntPtr ActiveProcessorMask;
        public int NumberOfProcessors;
        public int ProcessorType;
        public int AllocationGranularity;
        public short ProcessorLevel;
        public short ProcessorRevision;
    }

    /// <summary>
    /// Values run contiguously from 0 to 10, so a category can index an 11-element array directly.
    /// </summary>
    public enum ItemCategory : int
    {
        Category0 = 0,
        Category1 = 1,
        Category2 = 2,
        Category3 = 3,
        Category4 = 4,
        Category5 = 5,
        Category6 = 6,
        Category7 = 7,
        Category8 = 8,
        Category9 = 9,
        Category10 = 10,
    }

    /// <summary>
    /// Values 0 to 2 are ordered, so value &gt; Alignment.Near means Center or Far.
    /// </summary>
    public enum Alignment : int
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }
}
