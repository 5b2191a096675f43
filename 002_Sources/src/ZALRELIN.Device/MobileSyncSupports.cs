using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 数据同步支持的数据源的方向。
    /// </summary>
    [Flags]
    public enum MobileSyncSupports
    {
        /// <summary>
        /// 不支持任何数据的同步。
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// 是否支持从设备载入数据操作。
        /// </summary>
        Read = 0x00000001,
        /// <summary>
        /// 是否支持向设备写入数据操作。
        /// </summary>
        Write = 0x00000002,
        /// <summary>
        /// 是否支持读写操作。
        /// </summary>
        ReadWrite = Read | Write,
    }
}
