using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Progress and completion events of a task.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("B10C901B-5FE1-4156-B67B-16F57AC0E296")]
    public interface ISyncTaskEvents
    {
        /// <summary>
        /// Raised when progress changes.
        /// </summary>
        event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Raised when the task completes.
        /// </summary>
        event SyncCompletedHandler Completed;
    }
}
