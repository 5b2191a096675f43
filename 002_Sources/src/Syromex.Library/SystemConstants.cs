namespace Syromex.Library
{
    /// <summary>
    /// Names and texts of the system detection (<see cref="OperatingSystemInfo"/>) and path (<see cref="PathUtils"/>) helpers.
    /// </summary>
    public static class SystemConstants
    {
        public const string SYSTEM_APPLE = "Darwin";
        public const string SYSTEM_LINUX = "Linux";
        public const string SYSTEM_BSD = "FreeBSD";
        public const string KERNEL32_MODULE = "kernel32.dll";
        public const string GETVERSIONEX_FUNCTION = "GetVersionExA";
        public const string GETVERSIONEX_FUNCTION_FAIL_ERR = "Cannot get the OS version from kernel32.dll.";
        public const string ASTERISK_SIGN = "*";
    }
}
