using System.Runtime.InteropServices;

namespace Syromex.COM
{
    /// <summary>
    /// How a registered class object accepts connections.
    /// </summary>
    [ComVisible(true)]
    public enum ComRegistrationConnectionType
    {
        SingleUse = 0,
        MultipleUse = 1,
        MultiSeparate = 2,
        Suspended = 4,
        Surrogate = 8,
    }
}
