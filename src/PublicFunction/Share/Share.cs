/*
 * Date helpers for the calendar. They test whether a weekday number appears in a comma list, and
 * whether a date is a make-up workday (exact date) or a holiday (same month and day in any year),
 * using "day" elements of an XML document; they also number weekdays from Monday = 0.
 */
using System;
using System.Data;
using System.Linq;
using JALSALIA;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace PlatformManage
{
    /// <summary>
    /// 日历控制判断类
    /// </summary>
    public static class CalendarUtility
    {

        /// <summary>
        /// 判断是否节假日
        /// </summary>
        public static bool IsHoliDay(string HoliDay, string week)
        {
            // Commas are added around both values so only whole entries match: HoliDay "5,6" with
            // week "6" searches ",5,6," for ",6," and returns true, while week "1" would not match
            // inside "15".
            return ("," + HoliDay + ",").IndexOf("," + week + ",") == -1 ? false : true;
        }

        /// <summary>
        /// 判断是否计补假工作日
        /// </summary>
        public static bool IsTempWorkDay(this DateTime date, XElement xmldoc)
        {
            if (xmldoc != null)
            {
                foreach (XElement day in xmldoc.Descendants("day").Where(p => p.Attribute("type").Value.ToLower() == "workday"))
                {
                    // A "day" element without a type attribute throws here, as does a value that
                    // DateTime.Parse cannot read. The comparison is exact, so a date with a time
                    // part matches only at that same time.
                    DateTime tempday = DateTime.Parse(day.Value);
                    if (date == tempday)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 判断是否节假日
        /// </summary>
        public static bool IsTempHoliDay(this DateTime date, XElement xmldoc)
        {
            if (xmldoc != null)
            {
                foreach (XElement day in xmldoc.Descendants("day").Where(p => p.Attribute("type").Value.ToLower() == "holiday"))
                {
                    DateTime tempday = DateTime.Parse(day.Value);
                    // Only month and day are compared, so a listed holiday repeats every year.
                    if (date.Month == tempday.Month && date.Day == tempday.Day)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 按周一的方式返回一周中的某天
        /// （一周的开始为"周一"作为第一天）
        /// </summary>
        public static int GetDayOfWeekByMonday(this DateTime date)
        {
            // Monday is 0 and Sunday is 6, unlike DayOfWeek, where Sunday is 0.
            int week = -1;
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Sunday :
                    week = 6;
                    break;
                case DayOfWeek.Monday:
                    week = 0;
                    break;
                case DayOfWeek.Tuesday:
                    week = 1;
                    break;
                case DayOfWeek.Wednesday:
                    week = 2;
                    break;
                case DayOfWeek.Thursday:
                    week = 3;
                    break;
                case DayOfWeek.Friday:
                    week = 4;
                    break;
                case DayOfWeek.Saturday:
                    week = 5;
                    break;
            }
            return week;
        }
    }
}
