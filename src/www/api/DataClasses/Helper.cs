/*
 * Generates timestamp-based account numbers that strictly increase within this process. Each call
 * truncates DateTime.Now to whole microseconds and, if the clock has not passed the last value,
 * uses the last value plus one microsecond.
 */
using System;
using System.Web;

namespace AuditingSystem
{
    public static class Helper
    {

        private static readonly object _lockobject;

        private static DateTime _lastTime;


        static Helper()
        {
            _lockobject = new object();
        }

        public static string accountCreator()
        {
            string strNumber;
            lock (_lockobject)
            {
                DateTime now = DateTime.Now;
                // 10 ticks make one microsecond; truncating to it matches the six "ffffff" digits
                // in the output.
                now = new DateTime(now.Ticks - now.Ticks % 10, now.Kind);
                // Two calls within the same microsecond get …123456 and then …123457. The lock
                // makes this hold for concurrent callers too.
                if (now <= _lastTime)
                {
                    now = _lastTime.AddTicks(10);
                }
                _lastTime = now;
                strNumber = now.ToString("yyyyMMddHHmmssffffff");
            }
            return strNumber;
        }


    }




}
