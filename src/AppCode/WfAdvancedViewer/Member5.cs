/*
 * Resolves a department-head rule into user ids. GetUsers looks up the given member and finds the
 * relevant department: the department itself, a station's first parent department, or every parent
 * department of a person. In each department it takes the first station whose GetOrder() is 1 and
 * adds that station's personnel to the inherited users list, skipping ids already present. Member
 * types other than department, station and person add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using JALSALIA.Members;
using JALSALIA.Dictionary;

namespace Applications.Examine
{
    //本部门负责人
    public class Member5 : Member
    {
        public override string Name
        {
            get { return "本部门负责人"; }
        }

        /// <summary>
        /// 获取某个组成员中的用户
        /// </summary>
        /// <param name="MemberId">组的ID</param>
        /// <returns></returns>
        public override List<Guid> GetUsers(Guid MemberId)
        {
            MemberCommon Member = JALSALIA.Members.Instance.GetMember(MemberId);

            switch (Member.Type)
            {
                case MemberType.Dept:
                    // Take(1) keeps only the first order-1 station in GetStations order, so people
                    // in any later order-1 station are not included.
                    Personnel[] ps = Member.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

                    for (int i = 0; i < ps.Length; i++)
                    {
                        Personnel pl = ps[i];
                        
                        if (!users.Contains(pl.ID))
                        {
                            users.Add(pl.ID);
                        }
                    }
                    break;
                case MemberType.Station:
                    // Only the first parent department of the station counts. When the station has
                    // none, ps becomes an empty array and nothing is added.
                    Dept dep = Member.GetParentDepts().FirstOrDefault();
                    
                    ps = dep != null ? dep.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray() : new Personnel[0];

                    for (int i = 0; i < ps.Length; i++)
                    {
                        Personnel pl = ps[i];
                        
                        if (!users.Contains(pl.ID))
                        {
                            users.Add(pl.ID);
                        }
                    }
                    break;
                case MemberType.Personnel:
                    // A person in several departments collects the order-1 personnel of each one.
                    // The Contains check keeps someone who appears under two departments from
                    // being added twice.
                    Dept[] deps = Member.GetParentDepts();
                    
                    for (int j = 0; j < deps.Length; j++)
                    {
                        Dept d = deps[j];

                        ps = d.GetStations().Where(p => (p.GetOrder() == 1)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

                        for (int i = 0; i < ps.Length; i++)
                        {
                            Personnel pl = ps[i];
                            
                            if (!users.Contains(pl.ID))
                            {
                                users.Add(pl.ID);
                            }
                        }
                    }
                    
                    break;
            }

            return users;
        }
    }
}
