/*
 * Custom marshaler that lays a string out BSTR-style in UTF-32. One COM task memory block holds a
 * 4-byte length prefix, the UTF-32 bytes and a 4-byte zero, and the returned pointer sits just
 * after the prefix. StringBuilder arguments are remembered in a static map keyed by that pointer,
 * so MarshalNativeToManaged can copy the native text back into them. Decoding reads the prefix as
 * the byte length, and CleanUpNativeData steps back 4 bytes to free the block from its start.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace System.Runtime.InteropServices
{
    [Obfuscation(ApplyToMembers = false)]
    internal sealed class Ucs4BstrMarshaler : ICustomMarshaler
    {

        private static ICustomMarshaler instance;
        /// <summary>
        /// Maps each outstanding returned pointer to the StringBuilder it came from. It is shared
        /// by every call and cleared per entry by CleanUpNativeData.
        /// </summary>
        private static Dictionary<IntPtr, object> values = new Dictionary<IntPtr, object>();

        public Ucs4BstrMarshaler(string cookie)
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
                var count = Encoding.UTF32.GetByteCount(input);
                // lenght is the 4-byte size of one UTF-32 unit. It sizes the prefix slot and also
                // scales the prefix value.
                var lenght = Marshal.SizeOf(typeof(uint));
                // For "ab", count is 8, so 16 bytes are allocated. The prefix holds 2 * 4 = 8, the
                // text fills bytes 4 to 11 and the zero fills bytes 12 to 15.
                var ptr = (uint*)Marshal.AllocCoTaskMem(count + lenght + Marshal.SizeOf(typeof(uint)));

                *ptr = (uint)input.Length * (uint)lenght;
                // Steps past the prefix, so every pointer handed out or stored in the map is the
                // block start plus 4.
                ++ptr;

                fixed (char* str = input)
                {
                    count = Encoding.UTF32.GetBytes(str, input.Length, (byte*)ptr, count);
                }

                *((int*)(((byte*)ptr) + count)) = 0;
                var mptr = (IntPtr)ptr;

                if (sb != null)
                {
                    values[mptr] = managedObj;
                }

                return mptr;
            }

            return IntPtr.Zero;
        }

        public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
            {
                var astr = (uint*)pNativeData;
                // The uint just before the pointer is taken as the byte length for the UTF-32
                // decode. A prefix of 0, as for an empty string, returns null and leaves any
                // StringBuilder untouched.
                var len = (int)*(--astr);
                if (len > 0)
                {
                    var str = new string((sbyte*)pNativeData, 0, len, Encoding.UTF32);
                    object obj;
                    if (values.TryGetValue(pNativeData, out obj))
                    {
                        if (obj is StringBuilder)
                        {
                            StringBuilder sb = (StringBuilder)obj;
                            sb.Length = 0;
                            sb.Append(str);
                        }
                        return str;
                    }
                    return str;
                }
            }

            return null;
        }

        public unsafe void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
            {
                // Dictionary.Remove on a key that is not present just returns false.
                values.Remove(pNativeData);
                // The block begins 4 bytes before the pointer that was handed out, so only
                // pointers produced by MarshalManagedToNative may be passed here.
                Marshal.FreeCoTaskMem(new IntPtr(((byte*)pNativeData.ToPointer()) - 4));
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
                instance = new Ucs4BstrMarshaler(cookie);

            return instance;
        }

    }
}
