using System.Reflection;

namespace ZALRELIN.Device
{
    /// <summary>
    /// mp3/mp4/jpg/...
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// 未知。
        /// </summary>
        [Obfuscation] Unknown = 0,
        /// <summary>
        /// 音频。
        /// </summary>
        [Obfuscation] Audio = 1,
        /// <summary>
        /// 视频。
        /// </summary>
        [Obfuscation] Video = 2,
        /// <summary>
        /// 图像。
        /// </summary>
        [Obfuscation] Image = 4,
        /// <summary>
        /// 应用程序。
        /// </summary>
        [Obfuscation] App = 8,
        /// <summary>
        /// 文本。
        /// </summary>
        [Obfuscation] Text = 0x10,
        /// <summary>
        /// 图书。
        /// </summary>
        [Obfuscation] Book = 0x20,
        /// <summary>
        /// 播放列表。
        /// </summary>
        [Obfuscation] Playlist = 0x40,
        /// <summary>
        /// 压缩包。
        /// </summary>
        [Obfuscation] Archive = 0x80,


        /// <summary>
        /// 音视频。
        /// </summary>
        [Obfuscation] Media = Audio|Video,

        /// <summary>
        /// 名片
        /// </summary>
        [Obfuscation] vCard = 0x100,

        /// <summary>
        /// 文本文档
        /// </summary>
        TextFile = 0x200,

        /// <summary>
        /// 应用程序其他格式
        /// </summary>
        AppDocument = 0x400,
    }
}
