namespace Syromex.Library;

using System;
using System.IO;

public static class FileStreamTimestamps
{
    public static void SetCreationTime(this FileStream stream, DateTime time)
    {
        SetCreationTimeUtc(stream, time.ToUniversalTime());
    }

    public static void SetAccessTime(this FileStream stream, DateTime time)
    {
        SetAccessTimeUtc(stream, time.ToUniversalTime());
    }

    public static void SetModifiedTime(this FileStream stream, DateTime time)
    {
        SetModifiedTimeUtc(stream, time.ToUniversalTime());
    }

    public static void SetCreationTimeUtc(this FileStream stream, DateTime time)
    {
    }

    public static void SetAccessTimeUtc(this FileStream stream, DateTime time)
    {
    }

    public static void SetModifiedTimeUtc(this FileStream stream, DateTime time)
    {
    }
}
