using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Event delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [Serializable]
    public delegate void IProgressChangedEventHandler(object sender, IProgressChangedEventArgs e);
}
