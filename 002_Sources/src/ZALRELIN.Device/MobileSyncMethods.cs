using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 设备数据的同步方式。
    /// </summary>
    [Flags]
    public enum MobileSyncMethods
    {
        /// <summary>
        /// NONE。
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// 基于批次的方式。
        /// </summary>
        Batch = 0x00000001,

        /// <summary>
        /// 智能增量的方式。
        /// </summary>
        Smart = 0x00000002,

        /// <summary>
        /// 基于批次和智能增量两种方式。
        /// </summary>
        All = Batch | Smart,

        /// <summary>
        /// 基于事务的方式。
        /// </summary>
        Transaction = 0x00000004,

        /// <summary>
        /// 支持并发读取。
        /// </summary>
        ParallelRead = 0x00000008,

        /// <summary>
        /// 支持并发写。
        /// 
        ///  并发例子，
        ///  1、BCP并发读，且返回StartFromIndex
        ///  2、DLNA并发读
        /// </summary>
        ParallelWrite = 0x00000010,

    }
}
