/*
 * Collects the order-1 station personnel of every department except the one or ones that belong to
 * the given member. It builds the full department list from the root's descendants plus the root.
 * Then it applies an exclusion that depends on the member type and adds the remaining departments'
 * first order-1 station personnel to the inherited users list without duplicates. Member types
 * other than department, station and person add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using JALSALIA.Members;

namespace Applications.Examine
{
    //其他部门负责人
    public class Member6 : Member
    {
        public override string Name
        {
            get { return "其他部门负责人"; }
        }

        /// <summary>
        /// 获取某个组成员中的用户
        /// </summary>
        /// <param name="MemberId">组的ID</param>
        /// <returns></returns>
        public override List<Guid> GetUsers(Guid MemberId)
        {
            MemberCommon Member = JALSALIA.Members.Instance.GetMember(MemberId);
            
            
            Dept dp1;
            List<Dept> deps;
            Dept dp;
            Personnel[] ps;

            switch (Member.Type)
            {
                case MemberType.Dept:
                    dp = Instance.GetRootDept();

                    // GetAllChildDepts is combined with the root, which is added last, so every
                    // department in the tree is considered once.
                    deps = new List<Dept>(dp.GetAllChildDepts());

                    deps.Add(dp);

                    foreach (Dept d1 in deps)
                    {
                        dp = d1;

                        // For a department member, exclusion compares each department's ID with
                        // MemberId itself. Only that exact department is skipped; its child
                        // departments are still included.
                        if (dp.ID != MemberId)
                        {
                            ps = dp.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

                            foreach (Personnel ps1 in ps)
                            {
                                Personnel pl = ps1;

                                if (!users.Contains(pl.ID))
                                {
                                    users.Add(pl.ID);
                                }
                            }
                        }
                    }
                    break;
                case MemberType.Station:
                    // Only the station's first parent department is excluded. If the station has
                    // no parent, dp1 is null and no department is skipped.
                    dp1 = Member.GetParentDepts().FirstOrDefault();

                    dp = Instance.GetRootDept();

                    deps = new List<Dept>(dp.GetAllChildDepts());

                    deps.Add(dp);

                    foreach (Dept d1 in deps)
                    {
                        dp = d1;

                        // The null test comes first so that dp1.ID is never read when there is no
                        // parent department.
                        if (dp1 == null || dp.ID != dp1.ID)
                        {
                            ps = dp.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

                            for (int i = 0; i < ps.Length; i++)
                            {
                                Personnel pl = ps[i];

                                if (!users.Contains(pl.ID))
                                {
                                    users.Add(pl.ID);
                                }
                            }
                        }
                    }
                    
                    break;
                case MemberType.Personnel:
                    dp = Instance.GetRootDept();

                    deps = new List<Dept>(dp.GetAllChildDepts());

                    deps.Add(dp);

                    //本人，本部分负责人不为1级
                    foreach (Dept d1 in deps)
                    {
                        dp = d1;

                        // flg stays true unless the department is one of the person's parent
                        // departments. A person in two departments has both of them skipped.
                        bool flg = true;

                        // GetParentDepts is called again for each department in the loop. The
                        // result does not depend on dp, so it could be fetched once before the
                        // loop without changing the outcome.
                        Dept[] deps1 = Member.GetParentDepts();
                        for (int i = 0; i < deps1.Length; i++)
                        {
                            Dept dp2 = deps1[i];

                            if (dp.ID == dp2.ID)
                            {
                                flg = false;

                                break;
                            }
                        }

                        if (flg)
                        {
                            ps = dp.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

                            foreach (Personnel ps1 in ps)
                            {
                                Personnel pl = ps1;

                                if (!users.Contains(pl.ID))
                                {
                                    users.Add(pl.ID);
                                }
                            }
                        }
                    }
                    
                    break;
            }

            return users;
        }
    }
}
