/*
 * Measures working time between two moments and finds when a given amount of working time ends,
 * using one calendar row. Both public methods parse the Days XML once per call and walk day by day
 * from the start date. They skip days that IsWorkDay rejects and clip each WorkTime period to the
 * requested range. Results in days are converted through HoursOfDay, the total length of the
 * configured periods.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 工作时长的计量单位：工作日，或小时（含分钟的小数）。
    /// </summary>
    public enum IntervalType
    {
        Day,
        HourAndMinute
    }

    /// <summary>
    /// 工作日历：每周的休息日、每天的工作时段、调休的工作日和节假日。
    /// </summary>
    [Table(Name = "dbo.JALSALIA_Calendar")]
    public class Calendar
    {
        [Column(IsPrimaryKey = true)]
        public Guid ID { get; set; }
        /// <summary>
        /// 每周的休息日，周一为 0，逗号分隔，如 "5,6"。
        /// </summary>
        [Column]
        public string HoliDay { get; set; }
        /// <summary>
        /// 每天的工作时段，如 "08:30-12:00,13:30-17:30"。
        /// </summary>
        [Column]
        public string WorkTime { get; set; }
        /// <summary>
        /// 调休的工作日和节假日：&lt;days&gt;&lt;day type="workday"&gt;2014-10-11&lt;/day&gt;&lt;day type="holiday"&gt;2014-10-01&lt;/day&gt;&lt;/days&gt;，节假日每年按月日重复。
        /// </summary>
        [Column]
        public string Days { get; set; }

        /// <summary>
        /// The temporary-workday check comes first, so an extra working day wins over the weekly
        /// rest day. Otherwise a day is a workday only if it is neither a weekly rest day nor a
        /// temporary holiday.
        /// </summary>
        private bool IsWorkDay(DateTime date, XElement days)
        {
            if (global::PlatformManage.CalendarUtility.IsTempWorkDay(date, days))
                return true;
            return !global::PlatformManage.CalendarUtility.IsHoliDay(HoliDay, global::PlatformManage.CalendarUtility.GetDayOfWeekByMonday(date).ToString())
                && !global::PlatformManage.CalendarUtility.IsTempHoliDay(date, days);
        }

        /// <summary>
        /// 一天中的工作时段（相对零点的起止时间）。
        /// </summary>
        private IEnumerable<TimeSpan[]> GetWorkPeriods()
        {
            // Each "start-end" entry becomes a two-element array. WorkTime is split and parsed
            // again on every call, and an entry without '-' leaves no end time, so indexing p[1]
            // fails.
            return WorkTime.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('-').Select(t => TimeSpan.Parse(t.Trim())).ToArray());
        }

        private double HoursOfDay
        {
            // For example, "08:30-12:00,13:30-17:30" gives 3.5 + 4 = 7.5 hours.
            get { return GetWorkPeriods().Sum(p => (p[1] - p[0]).TotalHours); }
        }

        /// <summary>
        /// 两个时刻之间的工作时长；结束早于开始时为负。
        /// </summary>
        public double GetWorkTimeSpan(DateTime start, DateTime end, IntervalType type)
        {
            // The arguments are swapped and the result negated, so the loop below always runs
            // forward.
            if (end < start)
                return -GetWorkTimeSpan(end, start, type);
            XElement days = String.IsNullOrEmpty(Days) ? null : XElement.Parse(Days);
            double hours = 0;
            // The loop includes the end date. Each period is clipped to start and end, so only the
            // first and last days can be partial.
            for (DateTime day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                if (!IsWorkDay(day, days))
                    continue;
                foreach (TimeSpan[] period in GetWorkPeriods())
                {
                    // Example with the periods above: from Monday 10:00 to 15:00 counts
                    // 10:00–12:00 as 2 hours and 13:30–15:00 as 1.5 hours, 3.5 hours in total.
                    DateTime from = day + period[0] > start ? day + period[0] : start;
                    DateTime to = day + period[1] < end ? day + period[1] : end;
                    if (to > from)
                        hours += (to - from).TotalHours;
                }
            }
            // With the periods above, 3.5 hours in days is 3.5 / 7.5 ≈ 0.467. With no periods both
            // values are 0 and the Day result is NaN.
            return type == IntervalType.Day ? hours / HoursOfDay : hours;
        }

        /// <summary>
        /// 从指定时刻起工作满指定时长的时刻。
        /// </summary>
        public DateTime GetWorkDateTime(double span, DateTime start, IntervalType type)
        {
            XElement days = String.IsNullOrEmpty(Days) ? null : XElement.Parse(Days);
            // A span in days is turned into hours using the length of one working day. For
            // example, 2 days is 15 hours.
            double hours = type == IntervalType.Day ? span * HoursOfDay : span;
            // The loop has no end condition and stops only when the remaining hours fit into a
            // period. A calendar with no periods, or with no working days, never returns.
            for (DateTime day = start.Date; ; day = day.AddDays(1))
            {
                if (!IsWorkDay(day, days))
                    continue;
                foreach (TimeSpan[] period in GetWorkPeriods())
                {
                    DateTime from = day + period[0] > start ? day + period[0] : start;
                    // left is the time from the effective start to the end of the period. It is
                    // zero or less when start is already past the period, and such periods are
                    // skipped.
                    double left = (day + period[1] - from).TotalHours;
                    if (left <= 0)
                        continue;
                    // Example: from Monday 11:00, 3 hours uses 1 hour up to 12:00, leaving 2
                    // hours, and then ends at 13:30 + 2 hours = 15:30.
                    if (left >= hours)
                        return from.AddHours(hours);
                    hours -= left;
                }
            }
        }
    }
}
