/*
 * Maps an event log entry to a LINQ to SQL table and inserts entries through a short-lived
 * FrameworkDataContext. Entries that have no time are stamped with the current local time.
 */
using System;
using System.Data.Linq.Mapping;
using System.Diagnostics;

namespace JALSALIA.EventLog
{
    /// <summary>
    /// 事件日志项。
    /// </summary>
    [Table(Name = "dbo.JALSALIA_EventLog")]
    public class Log
    {
        /// <summary>
        /// A private field mapped as the primary key, so every new Log gets a fresh Guid and
        /// callers cannot set it.
        /// </summary>
        [Column(Name = "ID", IsPrimaryKey = true)]
        private Guid _ID = Guid.NewGuid();
        [Column]
        public string UserName { get; set; }
        [Column]
        public string Title { get; set; }
        [Column]
        public string Computer { get; set; }
        [Column]
        public string Data { get; set; }
        [Column]
        public string Opcode { get; set; }
        [Column]
        public EventLogEntryType Level { get; set; }
        [Column]
        public DateTime TimeCreated { get; set; }
    }

    /// <summary>
    /// 事件日志，记录在应用数据库中。
    /// </summary>
    public static class Instance
    {
        /// <summary>
        /// 写入一条日志，未给出时间的按当前时间记录。
        /// </summary>
        public static void InsertLog(Log log)
        {
            // MinValue is the default of an unset DateTime, so it marks a missing time.
            if (log.TimeCreated == DateTime.MinValue)
                log.TimeCreated = DateTime.Now;
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                db.GetTable<Log>().InsertOnSubmit(log);
                // Commits at once; a database error propagates to the caller.
                db.SubmitChanges();
            }
        }
    }
}
