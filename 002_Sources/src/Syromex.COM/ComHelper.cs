namespace Syromex.COM
{
    public class ComHelper
    {
        public static object SafeGetObjectForIUnknown(
            System.IntPtr unknown)
        {
            if (ZALRELIN.Common.OSUtils.IsMonoCS)
            {
                return System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(unknown);
            }
            return System.Runtime.InteropServices.Marshal.GetUniqueObjectForIUnknown(unknown);
        }

        public static void DisposeComObject(object obj)
        {
            if (null != obj)
            {
                try
                {
                    System.IDisposable disposeObj = obj as System.IDisposable;
                    disposeObj?.Dispose();
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(
                        "DisposeComObject Error:" + ex.ToString());
                    return;
                }
                finally
                {
                    try
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(obj))
                        {
                            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(obj);
                        }
                    }
                    catch (System.Exception fex)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            "DisposeComObject Error:" + fex.ToString());
                    }
                }
            }
        }
        public static object CreateInstance(
            System.Guid clsid, 
            System.Guid iid, 
            CLSCTX ctx)
        {
            return ComNative.CoCreateInstance(
                clsid, 
                null, 
                ctx, 
                iid);
        }

        //
        // 摘要:
        //     Mimics the Moniker display name syntax, e.g.: "Elevation:Administrator!new:{12345678-1234-1234-1234-123456789012}".
        //
        // 参数:
        //   hwnd:
        //     A window handle that will be used to show any UAC elevation dialog. The window
        //     does not necessarily need to exist at the time of the call, depending on what
        //     is passed as window. For example, IntPtr.Zero can be passed in which case the
        //     elevation dialog will not be parented to any window. Alternatively App.MainWindowHandle
        //     will allow dialog to be parented to the main window of your application. When
        //     parenting a dialog to your application it is recommended to use CoAllowSetForegroundWindow
        //     prior to calling CoGetObject to allow the elevated process to come forward. Often
        //     setting foreground rights will not be enough and FLASHWINFO flags will need
        //     to be set to bring attention to the out of process window.
        [returns: System.Runtime.InteropServices.MarshalAs(
            System.Runtime.InteropServices.UnmanagedType.Interface)]
        public static object LaunchElevatedCOMObject(
            System.IntPtr hwnd,
            System.Guid Clsid,
            System.Guid InterfaceID,
            bool createNew)
        {
            string clsid = Clsid.ToString("B");
            string verb = createNew ? "new" : "clsid";
            string moniker = string.Format("Elevation:Administrator!{0}:{1}", verb, clsid);
            // If you do not elevate on a call to new (i.e. call on CLSID activator), you will
            // get a normal COM activation. If you do elevate, the call will pass an IClassFactory
            // either way regardless of verb.
            System.Guid InterfaceId;
            if (createNew) InterfaceId = InterfaceID;
            else InterfaceId = typeof(IClassFactory).GUID;
            //  Populate the necessary BindOpts3 structure.
            ComNative.BindOpts3 _objBO3;
            _objBO3 = new ComNative.BindOpts3();
            _objBO3.cbStruct = System.Runtime.InteropServices.Marshal.SizeOf(_objBO3);
            _objBO3.hwnd = hwnd;
            _objBO3.dwClassContext = (int)CLSCTX.LOCAL_SERVER;
            object pObj = null;
            int hResult = ComNative.CoGetObject(
                moniker,
                ref _objBO3,
                InterfaceId,
                out pObj);
            if ((hResult == 0))
            {
                //
                // 检查标志
                //
                if (!createNew)
                {
                    hResult = ((IClassFactory)pObj).CreateInstance(
                        null,
                        InterfaceID,
                        out pObj);
                }
                if ((hResult == 0))
                {
                    return pObj;
                }
            }
            if ((hResult == ComNative.E_CANCELLED))
            {
                //此处由显示用户取消操作，应根据需要显示错误信息
                return null;
            }
            throw System.Runtime.InteropServices.Marshal.GetExceptionForHR(hResult);
        }

        public static void InitializeClientSecurity()
        {
            ComNative.CoInitializeSecurity(
                System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero,
                RpcAuthnLevel.None, RpcImpLevel.Impersonate, System.IntPtr.Zero,
                EOAC.None, System.IntPtr.Zero);
        }

        public static void InitializeServerSecurity(bool allowCallsFromMedium)
        {
            //
            // 本地调用权限只给交互用户和 SYSTEM；完整性标签决定中完整性调用者能否进入
            //
            System.Security.AccessControl.RawSecurityDescriptor descriptor = new System.Security.AccessControl.RawSecurityDescriptor(
                "O:BAG:BAD:(A;;0x3;;;IU)(A;;0x3;;;SY)S:(ML;;NX;;;" + (allowCallsFromMedium ? "ME" : "HI") + ")");
            byte[] relative = new byte[descriptor.BinaryLength];
            descriptor.GetBinaryForm(relative, 0);
            //
            // CoInitializeSecurity 需要绝对格式的安全描述符；它在进程的整个生存期内有效，所以不释放
            //
            int sdSize = 0, daclSize = 0, saclSize = 0, ownerSize = 0, groupSize = 0;
            ComNative.MakeAbsoluteSD(relative, System.IntPtr.Zero, ref sdSize, System.IntPtr.Zero, ref daclSize,
                System.IntPtr.Zero, ref saclSize, System.IntPtr.Zero, ref ownerSize, System.IntPtr.Zero, ref groupSize);
            System.IntPtr absolute = System.Runtime.InteropServices.Marshal.AllocHGlobal(sdSize + daclSize + saclSize + ownerSize + groupSize);
            System.IntPtr dacl = absolute + sdSize, sacl = dacl + daclSize, owner = sacl + saclSize, group = owner + ownerSize;
            if (!ComNative.MakeAbsoluteSD(relative, absolute, ref sdSize, dacl, ref daclSize,
                sacl, ref saclSize, owner, ref ownerSize, group, ref groupSize))
            {
                throw new System.ComponentModel.Win32Exception();
            }
            ComNative.CoInitializeSecurity(
                absolute, -1, System.IntPtr.Zero, System.IntPtr.Zero,
                RpcAuthnLevel.PktPrivacy, RpcImpLevel.Impersonate, System.IntPtr.Zero,
                EOAC.None, System.IntPtr.Zero);
        }
    }
}
