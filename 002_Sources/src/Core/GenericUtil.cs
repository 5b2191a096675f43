using System;
using System.Runtime.InteropServices;

namespace IOU
{
    [TNK]
    public static class GenericUtil
    {
		[TNK]
        public static string NameOf(UIL part ) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.BE : String.Empty; 
        }

		[TNK]
        public static string MimeTypeOf(UIL part) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.SG : String.Empty; 
        }

		[TNK]
        public static string CopyrightOf(UIL part) 
        {
            TIL info = KYK.I(part);
            return info != null ? info.MB : String.Empty; 
        }

		[TNK]
        public static UIL AsStoreWrapper(UIL part) 
        {
            UIL safe = part;
            if (part != null)
            {
                if (Marshal.IsComObject(part))
                { 
                    safe = new FLK(part);
                }
            }
            return safe;
        }
    }
}
