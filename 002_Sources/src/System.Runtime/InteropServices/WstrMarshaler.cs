/*
 * Public custom marshaler that forwards every ICustomMarshaler call to a delegate chosen by
 * platform. It uses the UTF-32 marshaler when the runtime reports Unix or MacOSX, and the UTF-16
 * marshaler otherwise. The choice is made once, in the constructor, and GetInstance keeps one
 * shared instance, so the platform is checked only on first use. The two delegates are also single
 * shared instances, so every call through this class uses their static StringBuilder maps.
 */
using System.Reflection;

namespace System.Runtime.InteropServices
{
    [Obfuscation(ApplyToMembers = false)]
    public sealed class WstrMarshaler : ICustomMarshaler
    {

        private static ICustomMarshaler instance;
        /// <summary>
        /// The selected delegate. Being readonly, it cannot change after the constructor.
        /// </summary>
        private readonly ICustomMarshaler intf;


        public WstrMarshaler(string cookie)
        {
            // Environment.OSVersion.Platform is read only here, when the instance is built.
            PlatformID system = Environment.OSVersion.Platform;
            if (system == PlatformID.Unix || system == PlatformID.MacOSX)
            {
                intf = Ucs4Marshaler.GetInstance(cookie);
            }
            else
            {
                intf = Ucs2Marshaler.GetInstance(cookie);
            }
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            return intf.MarshalManagedToNative(managedObj);
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return intf.MarshalNativeToManaged(pNativeData);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            intf.CleanUpNativeData(pNativeData);
        }

        public void CleanUpManagedData(object managedObj)
        {
            intf.CleanUpManagedData(managedObj);
        }

        public int GetNativeDataSize()
        {
            return intf.GetNativeDataSize();
        }

        [Obfuscation]
        public static ICustomMarshaler GetInstance(string cookie)
        {
            // The first caller's cookie is the one passed down to the chosen marshaler's
            // GetInstance.
            if (instance == null)
                instance = new WstrMarshaler(cookie);

            return instance;
        }

    }
}
