using System;

/// <summary>
/// Converts between UTC milliseconds and the game's local time (UTC + SysConf.TIME_ZONE hours),
/// the time ClockMgr keeps.
/// </summary>
public static class DateTimeUtils
{
    private static readonly DateTime UTC_BASE = new DateTime(1970, 1, 1);

    public static DateTime GetDateTimeByUTC(long utcMillis)
    {
        return new DateTime(UTC_BASE.Ticks + (utcMillis + SysConf.TIME_ZONE * 3600000L) * 10000L);
    }

    public static long GetUtcMsByDateTime(DateTime time)
    {
        return (time.Ticks - UTC_BASE.Ticks) / 10000L - SysConf.TIME_ZONE * 3600000L;
    }
}
