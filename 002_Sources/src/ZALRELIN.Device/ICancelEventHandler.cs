using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Cancel event delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [Serializable]
    public delegate void ICancelEventHandler(object sender, ICancelEventArgs e);
}
