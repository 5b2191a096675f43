using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Task step event delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [Serializable]
    public delegate void IAsyncTaskStepEventHandler(object sender, IAsyncTaskStepEventArgs e);
}
