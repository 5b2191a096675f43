using System;

namespace ZALRELIN.Device
{
    [Flags]
    public enum SearchContentOptions
    {
        /// <summary>
        /// 目录。
        /// </summary>
        Directory = 0x0001,
        /// <summary>
        /// 文件。
        /// </summary>
        File = 0x0002,
        /// <summary>
        /// 链接。
        /// </summary>
        Link = 0x0004,
        /// <summary>
        /// 全部。
        /// </summary>
        All = Directory | File | Link,
        /// <summary>
        /// 所有文件。
        /// </summary>
        AllFile = File | Link,
    }
}
