/*
 * Entry queries for the organization: fetches members by Id, the root department and all roles,
 * and inserts roles. Each call uses its own MembersDataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALSALIA.Members
{
    /// <summary>组织机构：取得成员、根部门和角色</summary>
    public static class Instance
    {
        public static MemberCommon GetMember(Guid id)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Returns null when no row has this Id.
                return MemberCommon.Load(dc.App_Member.FirstOrDefault(m => m.ID == id));
            }
        }

        public static MemberCommon[] GetMember(Guid[] ids)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // The ids become a SQL IN list; missing ids are skipped, and results follow
                // database order, not the order of ids.
                return dc.App_Member.Where(m => ids.Contains(m.ID)).ToList().Select(m => MemberCommon.Load(m)).ToArray();
            }
        }

        /// <summary>根部门：不在任何部门之下的部门</summary>
        public static Dept GetRootDept()
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Picks a department that is not the child of any department. With several such
                // departments, which one comes first is not fixed; with none, the result is null.
                return (Dept)MemberCommon.Load((from m in dc.App_Member
                                                where m.Type == (int)MemberType.Dept
                                                   && !(from r in dc.App_Member_Relation
                                                        join p in dc.App_Member on r.ParentID equals p.ID
                                                        where p.Type == (int)MemberType.Dept
                                                        select r.MemberID).Contains(m.ID)
                                                select m).FirstOrDefault());
            }
        }

        public static IEnumerable<Role> GetRoles()
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Role rows load as Role through Load's default case, so the cast holds.
                return dc.App_Member.Where(m => m.Type == (int)MemberType.Role).ToList().Select(m => (Role)MemberCommon.Load(m)).ToArray();
            }
        }

        public static void InsertRole(Role r)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Inserts only the member row; no relation puts the role under another member.
                App_Member row = new App_Member();
                r.ToRow(row);
                dc.App_Member.InsertOnSubmit(row);
                dc.SubmitChanges();
            }
        }
    }
}
