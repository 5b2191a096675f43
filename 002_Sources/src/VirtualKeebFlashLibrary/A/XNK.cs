namespace A;

using System;
using System.Runtime.InteropServices;

[Marker]
public static class SafeHandleHelper
{
    /// <summary>
    /// Safely indicates whether the SafeHandle is not Null or invalid.
    /// </summary>
    [Marker]
    public static bool IsValid(SafeHandle? handle)
    {
        return handle is { IsInvalid: false, IsClosed: false };
    }

    /// <summary>
    /// Safely closes a SafeHandle if it's not null.
    /// </summary>
    [Marker]
    public static void SafeClose(SafeHandle? handle)
    {
        handle?.Close();
    }

    /// <summary>
    /// Safely retrieves a SafeHandle's memory address.
    /// </summary>
    [Marker]
    public static nint GetHandle(SafeHandle? handle, nint defaultValue)
    {
        return handle?.DangerousGetHandle() ?? defaultValue;
    }
}
