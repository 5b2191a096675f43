namespace ZALRELIN.Device
{
    /// <summary>
    /// 数据同步支持的方式。
    /// </summary>
    public interface IMobileSync : IMobileReadSync, IMobileWriteSync
    {
        /// <summary>
        /// 支持的数据差异化算法（批次和增量）。
        /// </summary>
        MobileSyncMethods SupportSyncMethods { get; }
    }
}
