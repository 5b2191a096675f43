/*
 * Finds a free local port by scanning a range. It compares candidates against the ports in use on
 * the machine. That set combines active TCP listeners, UDP listeners and the local ports of open
 * TCP connections, with no distinction between TCP and UDP.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;

namespace ZALRELIN.Common
{
    public class SocketPortHelper
    {
        /// <summary>
        /// 查找可用端口
        /// </summary>
        /// <param name="minPort">开始端口号</param>
        /// <param name="maxPort">结束端口号(可选 默认 MaxPort)</param>
        /// <returns></returns>
        public static int GetFirstAvailablePort(int minPort, int maxPort = 65535)
        {
            // The upper bound is exclusive, so with the default 65535 that port itself is never
            // checked.
            for (int port = minPort; port < maxPort; port++)
            {
                // Each candidate triggers a fresh system query, so a long scan re-enumerates all
                // listeners once per port.
                if (PortIsAvailable(port))
                {
                    return port;
                }
            }
            // Thrown when every port in the range is in use, or when minPort >= maxPort.
            throw new ArgumentOutOfRangeException("Port");
        }

        //返回正在被使用的端口号
        private static IList PortIsUsed()
        {
            //获取本地计算机的网络连接和通信统计数据的信息
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

            //返回本地计算机上的所有Tcp监听程序
            IPEndPoint[] ipsTcp = ipGlobalProperties.GetActiveTcpListeners();
            //返回本地计算机上的所有UDP监听程序
            IPEndPoint[] ipsUdp = ipGlobalProperties.GetActiveUdpListeners();
            //返回本地计算机上的Internet协议版本4(IPV4 传输控制协议(TCP)连接的信息。
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();

            // Duplicates are kept, for example a port with both a listener and connections;
            // membership checks are unaffected.
            IList allPorts = new ArrayList();
            foreach (IPEndPoint ep in ipsTcp)
            {
                allPorts.Add(ep.Port);
            }
            foreach (IPEndPoint ep in ipsUdp)
            {
                allPorts.Add(ep.Port);
            }
            foreach (TcpConnectionInformation conn in tcpConnInfoArray)
            {
                allPorts.Add(conn.LocalEndPoint.Port);
            }
            //返回所有已使用的端口
            return allPorts;
        }

        //检查指定端口是否已用
        private static bool PortIsAvailable(int port)
        {
            bool isAvailable = true;

            IList portUsed = PortIsUsed();
            foreach (int p in portUsed)
            {
                if (p == port)
                {
                    isAvailable = false;
                    break;
                }
            }
            return isAvailable;
        }
    }
}
