namespace Syromex.Library;

using System;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using ZALRELIN.Common;

public static class DateTimeConverter
{
    private const string SortableFormat = "yyyy-MM-ddTHH:mm:ssZ";
    private static readonly string[] ParseFormats;
    private static readonly DateTime MacEpoch;
    private static readonly DateTime UnixEpoch;
    private static readonly DateTime AppleEpoch;
    public const long SecondsPerMinute = 60L;
    public const long SecondsPerHour = 3600L;
    public const long SecondsPerDay = 86400L;

    static DateTimeConverter()
    {
        ParseFormats = [StringTable.Get(6823), StringTable.Get(7684)];
        MacEpoch = new DateTime(1904, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
        UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
        AppleEpoch = new DateTime(2001, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
    }

    public static DateTime Parse(string? value, DateTime defaultValue)
    {
        if (!string.IsNullOrEmpty(value))
        {
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var dt) && IsUnixTime(dt))
            {
                var stamp = DateTimeConverter.FromUnixTime(dt);
                return stamp.ToLocalTime();
            }

            if (DateTime.TryParseExact(value, ParseFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var exact))
                return exact.ToLocalTime();

            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed))
                return parsed.ToLocalTime();
        }

        return defaultValue;
    }

    public static bool TryParse(string? value, DateTimeStyles styles, out DateTime result)
    {
        var success = false;

        result = DateTime.MinValue;
        if (!string.IsNullOrEmpty(value))
        {
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var dt) && IsUnixTime(dt))
            {
                // If number is given, we consider it unix timestamp or time.
                result = DateTimeConverter.FromUnixTime(dt);
                success = true;
            }
            else if (DateTime.TryParseExact(value, ParseFormats, CultureInfo.InvariantCulture, styles, out result))
            {
                success = true;
            }
            else if (DateTime.TryParse(value, CultureInfo.InvariantCulture, styles, out result))
            {
                success = true;
            }

            result = result.ToLocalTime();
        }

        return success;
    }

    /// <summary>
    /// Converts a date time to standard sortable string
    /// </summary>
    /// <param name="value">The date time to convert.</param>
    /// <returns>The sortable string</returns>
    public static string ToSortableString(this DateTime value)
    {
        var dt = value.ToUniversalTime();
        return dt.ToString(StringTable.Get(6823), CultureInfo.InvariantCulture);
    }

    public static DateTime FromUnixTime(long seconds)
    {
        return new DateTime(seconds * 10000000L + 621355968000000000, DateTimeKind.Utc);
    }

    /// <summary>
    /// Tells whether a number of Unix seconds lies within the range of <see cref="DateTime"/>.
    /// </summary>
    private static bool IsUnixTime(long seconds)
    {
        return seconds >= (DateTime.MinValue.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerSecond
            && seconds <= (DateTime.MaxValue.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerSecond;
    }

    public static long ToUnixTime(this DateTime value)
    {
        return (value.ToUniversalTime().Ticks - 621355968000000000L) / 10000000;
    }

    /// <summary>
    /// Converts from APPLE/UNIX timestamp to local time.
    /// </summary>
    public static DateTime FromTimestamp(double value)
    {
        return value > 1000000000 ? DateTimeConverter.FromUnixSeconds(value) : DateTimeConverter.FromAppleTimestamp(value);
    }

    /// <summary>
    /// Converts from seconds since 01/01/1904 (UTC) to local time.
    /// </summary>
    public static DateTime FromMacSeconds(double value)
    {
        if (value == 0 || value == long.MinValue) return DateTime.MinValue;

        try
        {
            var dt = MacEpoch;
            var date = dt.AddSeconds(value);
            return date.ToLocalTime();
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(6864), ex, value), LogLevel.Error);
        }

        return DateTime.MinValue;
    }

    /// <summary>
    /// Converts from UNIX timestamp in seconds to local time.
    /// </summary>
    public static DateTime FromUnixSeconds(double value)
    {
        if (value == 0 || value == long.MinValue) return DateTime.MinValue;

        try
        {
            var date = UnixEpoch.AddSeconds(value);
            return date.ToLocalTime();
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(6969), ex, value), LogLevel.Error);
        }

        return DateTime.MinValue;
    }

    public static DateTime FromUnixMilliseconds(double value)
    {
        if (value == 0 || value == long.MinValue) return DateTime.MinValue;

        try
        {
            var date = UnixEpoch.AddMilliseconds(value);
            return date.ToLocalTime();
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7072), ex, value), LogLevel.Error);
        }

        return DateTime.MinValue;
    }

    /// <summary>
    /// Converts from a timestamp relative to 01/01/2001 (UTC) to local time.
    /// </summary>
    public static DateTime FromAppleTimestamp(double value)
    {
        if (value == 0 || value == long.MinValue) return DateTime.MinValue;

        try
        {
            if (value >= 315537897600000) value /= 1000000000;

            double maxSeconds = new TimeSpan(AppleEpoch.Ticks).TotalSeconds;
            if (maxSeconds > Math.Abs(value) || value >= 0)
            {
                var date = AppleEpoch.AddSeconds(value);
                return date.ToLocalTime();
            }

            return AppleEpoch.AddMilliseconds(value).ToLocalTime();
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7179), ex.Message, value), LogLevel.Error);
        }

        return DateTime.MinValue;
    }

    public static DateTime FromAppleSeconds(double value)
    {
        if (value == 0 || value == long.MinValue) return DateTime.MinValue;

        try
        {
            var date = AppleEpoch.AddSeconds(value);
            return date.ToLocalTime();
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7179), ex.Message, value), LogLevel.Error);
        }

        return DateTime.MinValue;
    }

    public static double ToMacSeconds(this DateTime value)
    {
        if (value == DateTime.MinValue) return 0;

        try
        {
            var dt = value.ToUniversalTime();
            var result = dt.Subtract(MacEpoch);
            return result.TotalSeconds;
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7282), ex, value), LogLevel.Error);
        }

        return 0;
    }

    public static double ToUnixSeconds(this DateTime value)
    {
        if (value == DateTime.MinValue) return 0;

        try
        {
            var dt = value.ToUniversalTime();
            var result = dt.Subtract(UnixEpoch);
            return result.TotalSeconds;
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7383), ex, value), LogLevel.Error);
        }

        return 0;
    }

    public static double ToUnixMilliseconds(this DateTime value)
    {
        if (value == DateTime.MinValue) return 0;

        try
        {
            var dt = value.ToUniversalTime();
            var result = dt.Subtract(UnixEpoch);
            return result.TotalMilliseconds;
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7482), ex, value), LogLevel.Error);
        }

        return 0;
    }

    public static double ToAppleSeconds(this DateTime value)
    {
        try
        {
            if (value == DateTime.MinValue) return 0;
            var dt = value.ToUniversalTime();
            return dt.Subtract(AppleEpoch).TotalSeconds;
        }
        catch (Exception ex)
        {
            Tracer.TraceMessage(string.Format(StringTable.Get(7585), ex.Message, value), LogLevel.Error);
        }

        return 0;
    }

    public static long ToAppleSecondsInt64(this DateTime value)
    {
        return (long)DateTimeConverter.ToAppleSeconds(value);
    }

    public static FILETIME ToFileTime(this DateTime value)
    {
        var fileTime = default(FILETIME);

        if (value != DateTime.MinValue)
        {
            if (value != DateTime.MaxValue)
            {
                try
                {
                    var i64 = value.ToFileTimeUtc();

                    // We get a Win32 Filetime Native version (== UTC).. high/low..
                    fileTime.dwHighDateTime = (int)(i64 >> 32);
                    fileTime.dwLowDateTime = (int)(i64 & 0xFFFFFFFFL);
                }
                catch (Exception)
                {
                }
            }
        }

        return fileTime;
    }

    public static bool IsValidFileTime(this DateTime value)
    {
        if (value != DateTime.MinValue)
        {
            // UTC to Windows file Time starts from 01/01/1601 as 0 tick count.
            var ticks = value.Kind != DateTimeKind.Local ? value.Ticks : value.ToUniversalTime().Ticks;
            ticks -= 504911232000000000;

            return ticks >= 0;
        }

        return false;
    }
}
