namespace A;

using System;
using System.IO;

[Marker]
public static class FileStreamTimestamps
{
    [Marker]
    public static void SetCreationTime(FileStream stream, DateTime time)
    {
        SetCreationTimeUtc(stream, time.ToUniversalTime());
    }

    [Marker]
    public static void SetAccessTime(FileStream stream, DateTime time)
    {
        SetAccessTimeUtc(stream, time.ToUniversalTime());
    }

    [Marker]
    public static void SetModifiedTime(FileStream stream, DateTime time)
    {
        SetModifiedTimeUtc(stream, time.ToUniversalTime());
    }

    [Marker]
    public static void SetCreationTimeUtc(FileStream stream, DateTime time)
    {
    }

    [Marker]
    public static void SetAccessTimeUtc(FileStream stream, DateTime time)
    {
    }

    [Marker]
    public static void SetModifiedTimeUtc(FileStream stream, DateTime time)
    {
    }
}
