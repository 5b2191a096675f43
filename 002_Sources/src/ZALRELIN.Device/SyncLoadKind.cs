namespace ZALRELIN.Device
{
    /// <summary>
    /// 载入类型
    /// </summary>
    public enum SyncLoadKind
    {
        /// <summary>
        /// Load data and overwrite old data, request data from service provider.
        /// 从原始数据中载入数据，替代之前的数据。 
        /// </summary>
        Load,
        /// <summary>
        /// Incremental loading, request delta data from service provider.
        /// 博采众长， 在原有数据延伸， 使用增量的方式
        /// </summary>
        Refresh,
        /// <summary>
        /// 从缓存中获得数据。
        /// </summary>
        LoadCache,
    }
}
