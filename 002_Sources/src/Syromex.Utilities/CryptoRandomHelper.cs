using System;
using System.Text;
using System.Security.Cryptography;

namespace Syromex.Utilities
{
    /// <summary>
    /// 基于密码学的安全随机数生成器
    /// </summary>
    public static class CryptoRandomHelper
    {
        private static readonly RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();
        private static readonly object _syncLock = new object();

        /// <summary>
        /// 返回一个基于安全随机数生成器的随机浮点数
        /// </summary>
        /// <returns>大于等于0.0且小于1.0的随机浮点数</returns>
        public static double NextDouble()
        {
            lock (_syncLock)
            {
                byte[] buffer = new byte[8];
                _rng.GetBytes(buffer);
                // 取53位随机位并归一化到[0,1)范围
                ulong bits = BitConverter.ToUInt64(buffer, 0) >> 11;
                return bits * (1.0 / (1UL << 53));
            }
        }

        /// <summary>
        /// 返回一个基于安全随机数生成器的非负随机整数
        /// </summary>
        /// <returns>非负的随机整数</returns>
        public static int Next()
        {
            lock (_syncLock)
            {
                byte[] buffer = new byte[4];
                _rng.GetBytes(buffer);
                // 转换为非负整数
                return BitConverter.ToInt32(buffer, 0) & 0x7FFFFFFF;
            }
        }

        /// <summary>
        /// 返回一个指定范围内的基于安全随机数生成器的随机整数
        /// </summary>
        /// <param name="minValue">返回的随机数的下界（含）</param>
        /// <param name="maxValue">返回的随机数的上界（不含）</param>
        /// <returns>大于等于minValue且小于maxValue的随机整数</returns>
        public static int Next(int minValue, int maxValue)
        {
            if (minValue >= maxValue)
                return minValue;

            lock (_syncLock)
            {
                byte[] buffer = new byte[4];
                _rng.GetBytes(buffer);
                long rawValue = BitConverter.ToUInt32(buffer, 0);
                // 映射到指定范围
                return (int)(minValue + rawValue % ((long)maxValue - minValue));
            }
        }

        /// <summary>
        /// 返回一个小于所指定最大值的基于安全随机数生成器的非负随机整数
        /// </summary>
        /// <param name="maxValue">返回的随机数的上界（不含）</param>
        /// <returns>大于等于0且小于maxValue的随机整数</returns>
        public static int Next(int maxValue)
        {
            if (maxValue <= 0)
                return 0;

            return Next(0, maxValue);
        }

        /// <summary>
        /// 用基于安全随机数生成器的随机数填充指定字节数组的元素
        /// </summary>
        /// <param name="buffer">要用随机数填充的字节数组</param>
        public static void GetBytes(byte[] buffer)
        {
            lock (_syncLock)
            {
                _rng.GetBytes(buffer);
            }
        }
    }
}
