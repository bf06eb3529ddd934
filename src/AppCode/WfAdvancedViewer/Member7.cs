/*
 * Resolves the member's own department or departments to the personnel of the first station whose
 * GetOrder() is 0. The department is found the same way as in Member5: the department itself, a
 * station's first parent, or every parent of a person. Ids are added to the inherited users list
 * only when not already present. Member types other than department, station and person add
 * nothing.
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
    //本部门分管领导
    public class Member7 : Member
    {
        public override string Name
        {
            get { return "本部门分管领导"; }
        }

        /// <summary>
        /// 获取某个组成员中的用户
        /// </summary>
        /// <param name="MemberId">组ID（不会为空）</param>
        /// <returns></returns>
        public override List<Guid> GetUsers(Guid MemberId)
        {
            MemberCommon Member = JALSALIA.Members.Instance.GetMember(MemberId);
            
            Personnel[] ps;

            switch (Member.Type)
            {
                case MemberType.Dept:
                    //本身是第一级
                    ps = Member.GetStations().Where(p => (p.GetOrder() == 0)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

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
                    // The parent department is not checked for null here. A station with no parent
                    // department makes FirstOrDefault return null, and the next line throws
                    // NullReferenceException.
                    Dept dep = Member.GetParentDepts().FirstOrDefault();

                    ps = dep.GetStations().Where(p => (p.GetOrder() == 0)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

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
                    // Each parent department of the person contributes its order-0 station
                    // personnel. The Contains check skips ids already collected from an earlier
                    // department.
                    Dept[] deps = Member.GetParentDepts();
                    
                    for (int j = 0; j < deps.Length; j++)
                    {
                        Dept d = deps[j];

                        ps = d.GetStations().Where(p => (p.GetOrder() == 0)).Take(1).SelectMany(p => p.GetPersonnels()).ToArray();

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
