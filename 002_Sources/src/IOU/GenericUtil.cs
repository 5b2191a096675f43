/*
 * Extension methods on UIL. Three of them read one field from the TIL that KYK.I returns for a
 * part and give an empty string when that TIL is null. AsStoreWrapper wraps runtime COM objects in
 * an FLK.
 */
using System;
using System.Runtime.InteropServices;

namespace IOU
{
    public static class GenericUtil
    {
        public static string NameOf(this UIL part ) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.BE : String.Empty; 
        }

        public static string MimeTypeOf(this UIL part) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.SG : String.Empty; 
        }

        public static string CopyrightOf(this UIL part) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.MB : String.Empty; 
        }

        public static UIL AsStoreWrapper(this UIL part) 
        {
            UIL safe = part;
            if (part != null)
            {
                // Only a COM object is wrapped; null and managed implementations come back
                // unchanged.
                if (Marshal.IsComObject(part))
                { 
                    safe = new FLK(part);
                }
            }
            return safe;
        }
    }
}
