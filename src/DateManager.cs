/*
 * Gives the clock through one shared instance: Unix seconds in UTC, or the local date and time.
 */
using System;

public class DateManager
{
    public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

    static DateManager instance = new DateManager();

    public static DateManager getInstance()
    {
        return instance;
    }

    // Seconds since 1970-01-01 UTC.
    public long getTotalSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public DateTime getDateTime()
    {
        return DateTime.Now;
    }
}
