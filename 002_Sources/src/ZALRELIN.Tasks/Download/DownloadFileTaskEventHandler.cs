using System.Runtime.InteropServices;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Download task event delegate.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">argument.</param>
    [ComVisible(false)]
    public delegate void DownloadFileTaskEventHandler(object sender, IDownloadFileTaskEventArgs e);
}
