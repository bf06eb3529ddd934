/*
 * Finds the working calendar for a member. It looks for the member's own map row, falls back to
 * the row keyed by Guid.Empty, and loads the calendar that row names. Each call opens and disposes
 * its own FrameworkDataContext. CalendarFactory itself is a single shared instance behind a
 * private constructor.
 */
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA.Common;

namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 人员与日历的对应；没有对应的人员用默认日历（人员标识为空 Guid 的对应）。
    /// </summary>
    [Table(Name = "dbo.JALSALIA_CalendarMap")]
    internal class CalendarMap
    {
        [Column(IsPrimaryKey = true)]
        public System.Guid MemberID { get; set; }
        [Column]
        public System.Guid CalendarID { get; set; }
    }

    public class CalendarFactory
    {
        //单例对象
        private static readonly CalendarFactory _Factory = new CalendarFactory();
        private CalendarFactory() { }
        public static CalendarFactory Instance()
        {
            return _Factory;
        }

        /// <summary>
        /// 获取人员所用的日历。
        /// </summary>
        public Calendar GetUserMapCalendar(SimpleMemberInfo user)
        {
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                Table<CalendarMap> maps = db.GetTable<CalendarMap>();
                // A member without their own row costs a second query for the default row. If the
                // default row is also missing, First throws InvalidOperationException.
                CalendarMap map = maps.FirstOrDefault(m => m.MemberID == user.Id) ?? maps.First(m => m.MemberID == System.Guid.Empty);
                // Single throws unless exactly one calendar has that ID. The returned entity is
                // used after the context is disposed.
                return db.GetTable<Calendar>().Single(c => c.ID == map.CalendarID);
            }
        }
    }
}
