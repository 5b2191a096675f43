/*
 * Enables TLS 1.0 through 1.3 process-wide on ServicePointManager.
 */
using System;
using System.Net;

namespace ZALRELIN.Common
{
    public static class ServicePointManagerHelper
    {
        /// <summary>
        /// 默认设置系统支持的服务协议
        /// </summary>
        public static void DefaultSetProtocolType()
        {
            // Plain assignment replaces any previously configured protocols; later steps OR
            // further versions in. Each step has its own try, so an unsupported value doesn't
            // prevent the rest.
            try { ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls; } catch (Exception) { }
            // 表示支持TSL 1.1
            try { ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11; } catch (Exception) { }
            // 表示支持TSL 1.2
            try { ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; } catch (Exception) { }
            // 表示TSL 1.3 (值为 12288)需要 .NET 4.8 及以上版本才支持
            try { ServicePointManager.SecurityProtocol |= (SecurityProtocolType)12288; } catch (Exception) { }
        }
    }
}
