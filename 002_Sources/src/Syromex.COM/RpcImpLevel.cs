namespace Syromex.COM
{
    /// <summary>
    /// COM impersonation levels (Win32 RPC_C_IMP_LEVEL).
    /// </summary>
    public enum RpcImpLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4
    }
}
