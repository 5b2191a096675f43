/*
 * Custom marshaler that turns a string, or a StringBuilder's current text, into a BSTR made by
 * Marshal.StringToBSTR. It turns a BSTR back into a new string, and it frees native data with
 * Marshal.FreeBSTR. Null or any other object type becomes a null pointer. Text coming back is only
 * returned as a string, so a StringBuilder passed in is not updated.
 */
using System.Reflection;
using System.Text;

namespace System.Runtime.InteropServices
{
    [Obfuscation(ApplyToMembers = false)]
    internal sealed class Ucs2BstrMarshaler : ICustomMarshaler
    {

        private static ICustomMarshaler instance;

        public Ucs2BstrMarshaler(string cookie)
        {
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
                return IntPtr.Zero;

            string input = managedObj as string;

            StringBuilder sb = managedObj as StringBuilder;
            if (sb != null)
                input = sb.ToString();

            if (input != null)
                return Marshal.StringToBSTR(input);

            return IntPtr.Zero;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
                return Marshal.PtrToStringBSTR(pNativeData);

            return null;
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
                Marshal.FreeBSTR(pNativeData);
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        /// <summary>
        /// -1 is the ICustomMarshaler answer for data that is not a fixed-size value type.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }

        [Obfuscation]
        public static ICustomMarshaler GetInstance(string cookie)
        {
            // Creates the single shared instance on first use. The first caller's cookie goes to a
            // constructor that does nothing with it.
            if (instance == null)
                instance = new Ucs2BstrMarshaler(cookie);

            return instance;
        }

    }
}
