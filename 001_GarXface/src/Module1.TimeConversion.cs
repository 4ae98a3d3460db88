using System;

/// <summary>
/// The time_t values of the native half count seconds since 1970-01-01 UTC; the DateTime side is
/// local time, as the C runtime's localtime and mktime give it.
/// </summary>
internal partial class Module1
{
    internal static DateTime DateTime_From_time_t(uint time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
    }

    internal static uint DateTime_To_time_t(DateTime dateTime)
    {
        return (uint)new DateTimeOffset(dateTime).ToUnixTimeSeconds();
    }
}
