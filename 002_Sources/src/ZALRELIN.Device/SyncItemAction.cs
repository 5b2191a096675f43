namespace ZALRELIN.Device
{
    /// <summary>
    /// 有关同步项的操作。
    /// </summary>
	public enum SyncItemAction
	{
        /// <summary>
        /// 无任何操作。
        /// </summary>
		None,
        /// <summary>
        /// 插入。
        /// </summary>
		Add,
        /// <summary>
        /// 删除。
        /// </summary>
		Delete,
        /// <summary>
        /// 修改。
        /// </summary>
        Change //Make sure this action is always below Add/Delete,不能轻易改变，因为程序有可能使用了数值比较。
	}
}
