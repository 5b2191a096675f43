using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Sync item completed delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [Serializable]
    public delegate void SyncItemCompletedHandler(object sender, SyncItemCompletedEventArgs e);
}
