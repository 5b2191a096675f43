namespace ZALRELIN.Device
{
    /// <summary>
    /// 同步状态。
    /// </summary>
	public enum SyncState
	{
        /// <summary>
        /// 不清楚。
        /// </summary>
        None,
        /// <summary>
        /// 正在载入。
        /// </summary>
		Loading,
        /// <summary>
        /// 载入成功。
        /// </summary>
		Loaded,
        /// <summary>
        /// 正在保存。
        /// </summary>
        Saving,
        /// <summary>
        /// 出现了异常。
        /// </summary>
		Error,
        /// <summary>
        /// 数据过期。
        /// </summary>
		Dirty,
	}
}
