namespace ZALRELIN.Device
{
    /// <summary>
    /// 同步结果。
    /// </summary>
	public enum SyncResult
	{
        /// <summary>
        /// 不清楚。
        /// </summary>
		Unknown,
        /// <summary>
        /// 成功。
        /// </summary>
		Success,
        /// <summary>
        /// 失败。
        /// </summary>
		Failure,
        /// <summary>
        /// 超时。
        /// </summary>
		Timeout,
        /// <summary>
        /// 取消。
        /// </summary>
		Cancelled,
	}
}
