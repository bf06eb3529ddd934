/*
 * Exposes static, string-valued facts about the current session user and the current clock. The
 * user properties read Session["MemID"], parse it as a Guid and look the member up through
 * Members.Instance on every access. The department properties use the member's first parent
 * department. Each clock property reads DateTime.Now separately, so Date and Time24Hour fetched in
 * two calls can straddle midnight.
 */
namespace DatasheetManage
{
    using System;
    using System.Web;
    using System.Linq;
    using JALSALIA.Members;
    using Members = JALSALIA.Members;

    public class Helper
    {
        public Helper()
        { }

        /// <summary>
        /// 获取当前用户ID
        /// </summary>
        public static string CurrentMemID
        {
            get
            {
                // Requires a current HttpContext whose session holds MemID; otherwise ToString is
                // called on null and throws.
                return HttpContext.Current.Session["MemID"].ToString();
            }
        }

        /// <summary>
        /// 获取当前用户姓名
        /// </summary>
        public static string CurrentMemName
        {
            get
            {
                // The stored value must parse as a Guid, or the Guid constructor throws
                // FormatException.
                return Members.Instance.GetMember(new Guid(HttpContext.Current.Session["MemID"].ToString())).Name;
            }
        }

        /// <summary>
        /// 获取当前用户的部门ID
        /// </summary>
        public static string CurrentDeptID
        {
            get
            {
                // Only the first department returned by GetParentDepts is used, so a member of
                // several departments gets whichever comes first.
                return Members.Instance.GetMember(new Guid(HttpContext.Current.Session["MemID"].ToString())).GetParentDepts().FirstOrDefault().ID.ToString();
            }
        }

        /// <summary>
        /// 获取当前用户部门名称
        /// </summary>
        public static string CurrentDeptName
        {
            get
            {
                return Members.Instance.GetMember(new Guid(HttpContext.Current.Session["MemID"].ToString())).GetParentDepts().FirstOrDefault().Name;
            }
        }

        /// <summary>
        /// 24小时制获取当前时间
        /// </summary>
        public static string Time24Hour
        {
            get
            {
                // "HH" gives hours 00–23, so 2:05 pm comes out as 14:05.
                return DateTime.Now.ToString("HH:mm");
            }
        }

        /// <summary>
        /// 获取日期
        /// </summary>
        public static string Date
        {
            get
            {
                // The year, month and day are zero-padded and joined by hyphens.
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// 获取日期和时间
        /// </summary>
        public static string DateAndTime
        {
            get
            {
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// 获取年度
        /// </summary>
        public static string CurrentYear
        {
            get
            {
                return DateTime.Now.Year.ToString();
            }
        }

        /// <summary>
        /// 获取当前月份(1月是 1)
        /// </summary>
        public static string CurrentMonth
        {
            get
            {
                // The month is not padded, so March gives "3" rather than "03".
                return DateTime.Now.Month.ToString();
            }
        }
    }
}
