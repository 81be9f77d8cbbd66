namespace Galletor.Hunter.Framework.Util
{
    using System;
    /// <summary>
    /// Millisecond and second constants, Unix timestamp conversion, and duration formatting.
    /// </summary>
    public static class TimeUtil
    {
        ///<summary>1秒（单位毫秒 值）</summary>
        public const int Sec = 1000;

        ///<summary>1分钟（单位毫秒 值）</summary>
        public const int Min = 60000;

        ///<summary>1小时（单位毫秒 值）</summary>
        public const int Hour = 3600000;

        ///<summary>1天（单位毫秒 值）</summary>
        public const int Day = 86400000;

        /// <summary>
        /// A day in seconds
        /// </summary>
        public const long DAY_SEC = (long)(24 * 60 * 60);

        /// <summary>
        /// A day in milli seconds
        /// </summary>
        public const long DAY_TIME = (long)(DAY_SEC * 1000);

        /// <summary>
        /// A hour in milli seconds
        /// </summary>
        public const long HOUR_TIME = (long)(DAY_TIME / 24);

        /// <summary>
        ///  A minuter in milli seconds
        /// </summary>
        public const long MINUTE_TIME = (long)(DAY_TIME / 1440);

        /// <summary>
        /// A second in milli seconds
        /// </summary>
        public const long SECOND_TIME = (long)(DAY_TIME / 86400);

        /// <summary>
        ///  format of HH:MM:SS
        /// </summary>
        public const string HH_MM_SS = "HH:MM:SS";

        /// <summary>
        /// format of MM:SS
        /// </summary>
        public const string MM_SS = "MM:SS";


        /// <summary>
        /// format of HH:MM
        /// </summary>
        public const string HH_MM = "HH:MM";

        /// <summary>
        /// format of HH
        /// </summary>
        public const string HH = "HH";

        /// <summary>
        /// format of MM
        /// </summary>
        public const string MM = "MM";


        /// <summary>
        /// The epoch is converted to local time, so timestamps here are offsets from local
        /// midnight, not UTC.
        /// </summary>
        public static readonly DateTime UnixStartDt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        #region 公共方法

        //将c#DateTime时间格式转换为Unix时间戳格式
        public static int DateTimeToTimestamp(DateTime dt)
        {
            // Fractional seconds are truncated. The int cast overflows for dates after 2038.
            return (int)(dt - UnixStartDt).TotalSeconds;
        }


        //将Unix时间戳格式转换为c#DateTime时间格式
        public static DateTime TimestampDateTime(int timeStamp)
        {
            System.DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies by 10,000,000 ticks per second, so 5 becomes
            // 50000000 ticks, which is 5 s. A negative value becomes "-50000000" and still parses.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

		/// <summary>
		/// Format time string of HH:MM:SS
		/// </summary>
		public static string FormatSeconds(long time)
		{
			// Seconds are converted to milliseconds, so 3661 becomes 3661000 ms and formats as
			// "01:01:01".
			return FormatMSeconds(time * SECOND_TIME);
		}


		/// <summary>
		/// Format the specified milliseconds as days, hours, minutes and seconds.
		/// </summary>
		public static string FormatMSeconds(long time)
		{
            // Each unit is split off largest first, and each remainder feeds the next. For
            // example, 90061000 ms gives 1 day, 1 h, 1 min, 1 s, which formats as "1 01:01:01".
            var days = 0L;
            var hour = 0L;
            var minute = 0L;
            var second = 0L;
            if (time >= DAY_TIME)
            {
                days = time / DAY_TIME;
                time %= DAY_TIME;
            }

            if (time >= HOUR_TIME)
            {
                hour = time / HOUR_TIME;
                time %= HOUR_TIME;
            }

            if (time >= MINUTE_TIME)
            {
                minute = time / MINUTE_TIME;
                time %= MINUTE_TIME;
            }

			if (time >= SECOND_TIME)
			{
                second = time / SECOND_TIME;
                time %= SECOND_TIME;
			}

            // The format depends on the largest non-zero unit: days give "d HH:MM:SS", hours give
            // "HH:MM:SS", minutes give "MM:SS", and seconds alone give "00:SS".
            if (days > 0)
            {
                return string.Format("{0} {1:D2}:{2:D2}:{3:D2}", days, hour, minute,second);
            }
            
            if (hour > 0)
			{
                return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
			}

			if (minute > 0)
			{
                return string.Format("{0:D2}:{1:D2}", minute, second);
			}

			if (second > 0)
			{
                return string.Format("00:{0:D2}", second);
			}

			// Anything under one second, zero, or a negative input returns an empty string, not
			// "00:00".
			return string.Empty;
		}
		#endregion
	}
}
