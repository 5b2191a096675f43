using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The sync task events with ProgressChanged event
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("B10C901B-5FE1-4156-B67B-16F57AC0E296")]
    public interface ISyncTaskEvents
    {
        /// <summary>
        /// the event if status change
        /// </summary>
        event ProgressChangedEventHandler ProgressChanged;
        /// <summary>
        /// the event if it is completed
        /// </summary>
        event SyncCompletedHandler Completed;
    }
}
