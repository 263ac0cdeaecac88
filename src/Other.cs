/*
 * Converts between Unix timestamps and local date-times, formats seconds as text, and wraps a
 * blocking sleep; TimeStampToString goes through StampToDatetime in seconds mode.
 */
using System;
using System.Threading;

namespace FenlaDor
{
    public static class Other
    {
        public static int TimeStamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        public static DateTime StampToDatetime(long stamp, bool isMilliseconds)
        {
            var time = isMilliseconds ? DateTimeOffset.FromUnixTimeMilliseconds(stamp) : DateTimeOffset.FromUnixTimeSeconds(stamp);
            // Shifts from UTC to the machine's time zone, so the same stamp formats differently on
            // differently configured machines.
            return time.LocalDateTime;
        }
        public static string TimeStampToString(int stamp)
        {
            return StampToDatetime(stamp, false).ToString("yyyy-MM-dd HH:mm:ss");
        }
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
