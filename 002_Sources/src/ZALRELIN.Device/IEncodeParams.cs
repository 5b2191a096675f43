using System;
using System.Xml;
using System.Drawing.Imaging;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 编码参数，包括文件格式、视频参数和音频参数。
    /// </summary>
    public interface IEncodeParams : ICloneable // can not using IPropertySave
    {
        #region file format properties
        /// <summary>
        /// Format file extension.
        /// </summary>
        string FormatExt
        {
            get;
            set;
        }

        /// <summary>
        /// fourcc code of the output file
        /// </summary>
        uint FileFourCC
        {
            get;
            set;
        }
        #endregion

        #region video properties
        /// <summary>
        /// fourcc code of the video encoder (if encoding)
        /// </summary>
        uint VideoEncoder
        {
            get;
            set;
        }

        /// <summary>
        /// width of the encoded video
        /// </summary>
        int VideoWidth
        {
            get;
            set;
        }

        /// <summary>
        /// height of the encoded video
        /// </summary>
        int VideoHeight
        {
            get;
            set;
        }

        /// <summary>
        /// target video frame rate
        /// </summary>
        double FrameRate
        {
            get;
            set;
        }

        /// <summary>
        /// target bitrate in bits/second
        /// </summary>
        int VideoBitrate
        {
            get;
            set;
        }

        /// <summary>
        /// how to stretch if the video is not as big
        /// as the output picture
        /// </summary>
        EPVideoResizeStyle ResizeStyle
        {
            get;
            set;
        }

        /// <summary>
        /// what type of filtering to do if the video is
        /// stretched to match the size of the frame
        /// </summary>
        EPVideoInterpolationStyle Interpolation
        {
            get;
            set;
        }

        /// <summary>
        /// video standard to use for encoding the output file.
        /// </summary>
        EPTVNorm TVNorm
        {
            get;
            set;
        }

        /// <summary>
        /// video standard to use for encoding the output file.
        /// </summary>
        EPMPEGFormat MPEGFormat
        {
            get;
            set;
        }

        /// <summary>
        /// does the video encoder support VBR?
        /// </summary>
        bool VideoVBR
        {
            get;
            set;
        }

        /// <summary>
        /// keep the original video's width and height in spite of devices' capabilities.
        /// </summary>
        bool KeepOriginalResolution
        {
            get;
            set;
        }

        #endregion

        #region Audio properties
        /// <summary>
        /// fourcc code of the audio encoder (if encoding)
        /// </summary>
        uint AudioEncoder
        {
            get;
            set;
        }

        /// <summary>
        /// target audio bitrate in bits/second
        /// </summary>
        int AudioBitrate
        {
            get;
            set;
        }

        /// <summary>
        /// target audio samplerate in Hertz
        /// </summary>
        int SampleRate
        {
            get;
            set;
        }

        /// <summary>
        /// target audio channels
        /// </summary>
        int Channel
        {
            get;
            set;
        }

        /// <summary>
        /// does the audio encoder support VBR?
        /// </summary>
        bool AudioVBR
        {
            get;
            set;
        }
        #endregion

        #region Common properties
        /// <summary>
        /// the maximum duration of the encoding file
        /// </summary>
        TimeSpan MaxDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Output Image format.
        /// </summary>
        ImageFormat ImageFormat
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// save all the setting to node
        /// </summary>
        /// <param name="node"></param>
        void SaveToXml(XmlElement node);

    }
}
