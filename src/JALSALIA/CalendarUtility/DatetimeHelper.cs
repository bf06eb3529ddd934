/*
 * Counts whole-second boundaries between two DateTimes from their tick values, in the manner of
 * T-SQL's DATEDIFF.
 */
using System;

namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 时间间隔单位。
    /// </summary>
    public enum DateInterval
    {
        SECOND
    }

    public static class DatetimeHelper
    {
        /// <summary>
        /// 返回后一日期减前一日期所跨过的间隔数（同 T-SQL 的 DATEDIFF）。
        /// </summary>
        public static long DateDiff(DateTime startDate, DateInterval interval, DateTime endDate)
        {
            long ticks;
            switch (interval)
            {
                case DateInterval.SECOND:
                    ticks = TimeSpan.TicksPerSecond;
                    break;
                default:
                    // SECOND is the only defined member. Any other value, such as a cast integer,
                    // throws.
                    throw new ArgumentOutOfRangeException("interval");
            }
            // Both values are truncated to whole seconds before subtracting. For example,
            // 10:00:00.9 to 10:00:01.1 gives 1 even though only 0.2 seconds pass.
            return endDate.Ticks / ticks - startDate.Ticks / ticks;
        }
    }
}
