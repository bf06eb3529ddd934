/*
 * Looks up a member by ID through a data context and returns a contact number, preferring MoveTel
 * and falling back to Tel, or an empty string when no member matches. The context is disposed in
 * the finally block, even if the query throws.
 */
using System;
using System.Linq;

namespace Applications.SMS
{
    public static class Helper
    {

        /// <summary>
        /// 根据人员ID得到连接手机
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetTelByMemID(Guid id)
        {
            Applications.MemberSystem.OrganizeManage.MemberOrganizeDataClassesDataContext dataclass = new Applications.MemberSystem.OrganizeManage.MemberOrganizeDataClassesDataContext();
            try
            {
                Applications.MemberSystem.OrganizeManage.App_Member_User sendmember = dataclass.App_Member_User.Where(u => u.ID == id).FirstOrDefault();
                string Tel = string.Empty;
                if (sendmember != null)
                {
                    // Trim is called directly, so a found member with a null MoveTel, or a null
                    // Tel, throws NullReferenceException.
                    Tel = sendmember.MoveTel.Trim();
                    if (string.IsNullOrEmpty(Tel))
                    {
                        Tel = sendmember.Tel.Trim();
                    }
                }
                return Tel;
            }
            finally
            {
                if (dataclass != null) dataclass.Dispose();
            }
        }
    }
}
