namespace Syromex.Library;

using System;
using System.Runtime.InteropServices;

public static class SafeHandleHelper
{
    /// <summary>
    /// Safely indicates whether the SafeHandle is not Null or invalid.
    /// </summary>
    public static bool IsValid(this SafeHandle? handle)
    {
        return handle is { IsInvalid: false, IsClosed: false };
    }

    /// <summary>
    /// Safely closes a SafeHandle if it's not null.
    /// </summary>
    public static void SafeClose(this SafeHandle? handle)
    {
        handle?.Close();
    }

    /// <summary>
    /// Safely retrieves a SafeHandle's memory address.
    /// </summary>
    public static nint GetHandle(this SafeHandle? handle, nint defaultValue)
    {
        return handle?.DangerousGetHandle() ?? defaultValue;
    }
}
