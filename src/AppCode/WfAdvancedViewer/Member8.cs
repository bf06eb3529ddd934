/*
 * Gathers the personnel of the first order-0 station in each direct child department of the root;
 * the root itself and deeper descendants are not searched. The overload that takes MemberId
 * ignores its argument and returns the same list, so the result does not depend on the member
 * passed.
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
    //单位分管领导
    public class Member8 : Member
    {
        public override string Name
        {
            get { return "单位分管领导"; }
        }

        public override List<Guid> GetUsers()
        {
            Dept dept = Instance.GetRootDept();

            // GetChildDepts is used here rather than GetAllChildDepts, so only departments one
            // level below the root are visited.
            foreach (Dept d in dept.GetChildDepts())
            {
                Personnel[] ps = d.GetStations().Where(p => (p.GetOrder() == 0)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();
                        
                foreach(Personnel p in ps)
                {
                     if (!users.Contains(p.ID))
                        {
                            users.Add(p.ID);
                        }
                }
            }

            return users;
        }

        /// <summary>
        /// 获取某个组成员中的用户
        /// </summary>
        /// <param name="MemberId">组的ID</param>
        /// <returns></returns>
        public override List<Guid> GetUsers(Guid MemberId)
        {
            // MemberId is not used; every member resolves to the same unit-wide list.
            return GetUsers();
        }
    }
}
