/*
 * Custom marshaler for null-terminated UTF-16 strings in COM task memory. MarshalManagedToNative
 * encodes a string or StringBuilder into a fresh buffer ending in a two-byte zero. For a
 * StringBuilder it records the buffer in a static map, so that MarshalNativeToManaged on the same
 * pointer can overwrite the builder with the text the native side left there. CleanUpNativeData
 * drops the map entry and frees the buffer, so it has to run after the builder has been refreshed.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace System.Runtime.InteropServices
{
    [Obfuscation(ApplyToMembers = false)]
    internal sealed class Ucs2Marshaler : ICustomMarshaler
    {

        private static ICustomMarshaler instance;
        /// <summary>
        /// Maps each outstanding native buffer to the StringBuilder it was built from. It is shared
        /// by every call through this class and emptied only by CleanUpNativeData.
        /// </summary>
        private static Dictionary<IntPtr, object> values = new Dictionary<IntPtr, object>();

        public Ucs2Marshaler(string cookie)
        {
        }

        public unsafe IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
                return IntPtr.Zero;

            string input = managedObj as string;

            StringBuilder sb = managedObj as StringBuilder;
            if (input == null && sb != null)
            {
                input = sb.ToString();
            }

            if (input != null)
            {
                // For "ab" the byte count is 4, so 6 bytes are allocated and the terminator takes
                // bytes 4 and 5.
                var count = Encoding.Unicode.GetByteCount(input);
                var ptr = (byte*)Marshal.AllocCoTaskMem(count + Marshal.SizeOf(typeof(ushort)));
                fixed (char* str = input)
                {
                    // The count returned by GetBytes marks where the terminator goes.
                    count = Encoding.Unicode.GetBytes(str, input.Length, ptr, count);
                }
                *((ushort*)(ptr + count)) = 0;
                if (sb != null)
                {
                    values[(IntPtr)ptr] = managedObj;
                }
                return (IntPtr)ptr;
            }

            return IntPtr.Zero;
        }

        public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
            {
                var astr = (ushort*)pNativeData;
                // Scans 16-bit units up to the terminator. The pointer difference is a byte
                // length, which is what the string constructor expects, for example 4 for "ab".
                for (; *astr != 0; ++astr)
                {
                }
                var len = (int)((byte*)astr - (byte*)pNativeData);
                var str = new string((sbyte*)pNativeData, 0, len, Encoding.Unicode);
                object obj;
                // Only buffers built from a StringBuilder are in the map, so a plain string
                // argument just yields the decoded copy.
                if (values.TryGetValue(pNativeData, out obj))
                {
                    if (obj is StringBuilder)
                    {
                        StringBuilder sb = (StringBuilder)obj;
                        // Replaces the builder's contents rather than appending to them.
                        sb.Length = 0;
                        sb.Append(str);
                    }
                }
                return str;
            }

            return null;
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
            {
                if (values.ContainsKey(pNativeData))
                {
                    values.Remove(pNativeData);
                }
                Marshal.FreeCoTaskMem(pNativeData);
            }
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        [Obfuscation]
        public static ICustomMarshaler GetInstance(string cookie)
        {
            if (instance == null)
                instance = new Ucs2Marshaler(cookie);

            return instance;
        }

    }
}
