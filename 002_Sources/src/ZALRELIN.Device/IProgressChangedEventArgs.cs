using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Event argument.
    /// </summary>
    [ComImport, Guid("114F9434-E2F2-4065-9E3E-E8EEF20C6F1E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IProgressChangedEventArgs
    {
        /// <summary>
        /// progress percentage.
        /// </summary>
        int ProgressPercentage { get; }
        /// <summary>
        /// user settings.
        /// </summary>
        object UserState { get; }
        /// <summary>
        /// cancel operation.
        /// </summary>
        bool Cancel { get; }

        /// <summary>
        /// 高精度进度比（最后一次记录的）。
        /// </summary>
        double HiProgressPercentage { get; }

        /// <summary>
        /// 上次进度比。
        /// </summary>
        double LastProgressPercentage { get; set; }

        /// <summary>
        /// 进度增量。
        /// </summary>
        double ProgressIncrement { get; }
    }
}
