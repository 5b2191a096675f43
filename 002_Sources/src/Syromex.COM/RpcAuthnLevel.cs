namespace Syromex.COM
{
    /// <summary>
    /// COM authentication levels (Win32 RPC_C_AUTHN_LEVEL).
    /// </summary>
    public enum RpcAuthnLevel
    {
        Default = 0,
        None = 1,
        Connect = 2,
        Call = 3,
        Pkt = 4,
        PktIntegrity = 5,
        PktPrivacy = 6
    }
}
