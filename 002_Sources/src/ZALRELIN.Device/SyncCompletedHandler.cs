using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Sync completed delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [Serializable]
    public delegate void SyncCompletedHandler(object sender, SyncCompletedEventArgs e);
}
