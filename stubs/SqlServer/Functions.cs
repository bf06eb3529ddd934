// 替代品：SQL Server：SQLite 没有的 T-SQL 函数，注册到 Mono.Data.Sqlite。
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServer
{
    internal static class Functions
    {
        private static bool _registered;

        public static void Register()
        {
            if (_registered) return;
            _registered = true;
            foreach (Type type in typeof(Functions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                SqliteFunction.RegisterFunction(type);
        }

        /// <summary>
        /// 日期时间统一保存成的可排序文本形式
        /// </summary>
        public static string Text(DateTime t)
        {
            return t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        private static DateTime Date(object v)
        {
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            return DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        private static string Part(object v)
        {
            switch (Convert.ToString(v).ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                // Any other name, microsecond and nanosecond included, becomes millisecond, while
                // SQL Server supports those two and rejects unknown dateparts.
                default: return "millisecond";
            }
        }

        // datetime 精确到 1/300 秒（取值同 datetime 参数到达时的，见 Tds.cs）
        [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class GetDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime now = DateTime.Now;
                return Text(now.Date.AddMilliseconds(Math.Round(Math.Round(now.TimeOfDay.TotalMilliseconds * 0.3) * 10 / 3.0)));
            }
        }

        [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class NewId : SqliteFunction
        {
            /// <summary>
            /// Lowercase text here, while SQL Server's NEWID gives a uniqueidentifier whose text
            /// form is uppercase.
            /// </summary>
            public override object Invoke(object[] args) { return Guid.NewGuid().ToString(); }
        }

        [SqliteFunction(Name = "datetime2text", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class DateTimeText : SqliteFunction
        {
            public override object Invoke(object[] args) { return args[0] is DBNull ? (object)DBNull.Value : Text(Date(args[0])); }
        }

        [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Len : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? (object)DBNull.Value : (long)Convert.ToString(args[0], CultureInfo.InvariantCulture).TrimEnd(' ').Length;
            }
        }

        [SqliteFunction(Name = "right", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class Right : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
                string s = Convert.ToString(args[0], CultureInfo.InvariantCulture);
                return s.Substring(Math.Max(s.Length - Convert.ToInt32(args[1]), 0));
            }
        }

        [SqliteFunction(Name = "charindex", Arguments = -1, FuncType = FunctionType.Scalar)]
        private class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
                int start = args.Length > 2 ? Math.Max(Convert.ToInt32(args[2]) - 1, 0) : 0;
                string s = Convert.ToString(args[1], CultureInfo.InvariantCulture);
                if (start > s.Length) return 0L;
                // An empty search string matches at the start position here (1 by default), while
                // SQL Server's CHARINDEX returns 0 for it.
                return (long)s.IndexOf(Convert.ToString(args[0], CultureInfo.InvariantCulture), start, StringComparison.OrdinalIgnoreCase) + 1;
            }
        }

        [SqliteFunction(Name = "dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[2] is DBNull) return DBNull.Value;
                DateTime t = Date(args[2]);
                // Only year, quarter and month drop the fraction of n here, while SQL Server
                // truncates it to an integer for every datepart.
                double n = Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
                switch (Part(args[0]))
                {
                    case "year": t = t.AddYears((int)n); break;
                    case "quarter": t = t.AddMonths(3 * (int)n); break;
                    case "month": t = t.AddMonths((int)n); break;
                    case "week": t = t.AddDays(7 * n); break;
                    case "hour": t = t.AddHours(n); break;
                    case "minute": t = t.AddMinutes(n); break;
                    case "second": t = t.AddSeconds(n); break;
                    case "millisecond": t = t.AddMilliseconds(n); break;
                    default: t = t.AddDays(n); break;
                }
                return Text(t);
            }
        }

        [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull || args[2] is DBNull) return DBNull.Value;
                DateTime a = Date(args[1]), b = Date(args[2]);
                // Results are 64-bit with no overflow error, while SQL Server's DATEDIFF returns
                // int and fails beyond its range.
                switch (Part(args[0]))
                {
                    case "year": return (long)(b.Year - a.Year);
                    case "quarter": return (long)((b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3);
                    case "month": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                    case "week": return (long)Math.Floor(((b.Date - a.Date).Days + (int)a.DayOfWeek) / 7.0);
                    case "hour": return (long)(b.Ticks / TimeSpan.TicksPerHour - a.Ticks / TimeSpan.TicksPerHour);
                    case "minute": return (long)(b.Ticks / TimeSpan.TicksPerMinute - a.Ticks / TimeSpan.TicksPerMinute);
                    case "second": return (long)(b.Ticks / TimeSpan.TicksPerSecond - a.Ticks / TimeSpan.TicksPerSecond);
                    case "millisecond": return (long)(b - a).TotalMilliseconds;
                    default: return (long)(b.Date - a.Date).Days;
                }
            }
        }

        [SqliteFunction(Name = "datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class DatePart : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull) return DBNull.Value;
                DateTime t = Date(args[1]);
                switch (Part(args[0]))
                {
                    case "year": return (long)t.Year;
                    case "quarter": return (long)((t.Month - 1) / 3 + 1);
                    case "month": return (long)t.Month;
                    case "dayofyear": return (long)t.DayOfYear;
                    // Week and weekday assume Sunday as the first day, while SQL Server takes it
                    // from the session's DATEFIRST setting.
                    case "week": return (long)CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(t, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                    case "weekday": return (long)t.DayOfWeek + 1;
                    case "hour": return (long)t.Hour;
                    case "minute": return (long)t.Minute;
                    case "second": return (long)t.Second;
                    case "millisecond": return (long)t.Millisecond;
                    default: return (long)t.Day;
                }
            }
        }
    }
}
