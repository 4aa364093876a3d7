using System;

namespace Utils
{
    public static class TimeUtil
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static int GetCurentUnixTimeStamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// True when curTime falls on a later local calendar day than lastTime.
        /// </summary>
        public static bool IsLater(int curTime, int lastTime)
        {
            return UnixTimeStampToDateTime(curTime).Date > UnixTimeStampToDateTime(lastTime).Date;
        }

        /// <summary>
        /// Local time, so it compares with DateTime.Now.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(int timeStamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime;
        }
    }
}
