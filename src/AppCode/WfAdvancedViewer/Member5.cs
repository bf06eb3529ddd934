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
                    var st1 = Member.GetStations().FirstOrDefault(p => (p.GetOrder() == 1));
                    Personnel[] ps = st1 != null ? st1.GetPersonnels() : new Personnel[0];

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
                    Dept dep = Member.GetParentDepts().FirstOrDefault();
                    
                    var st2 = dep != null ? dep.GetStations().FirstOrDefault(p => (p.GetOrder() == 1)) : null;
                    ps = st2 != null ? st2.GetPersonnels() : new Personnel[0];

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
                    Dept[] deps = Member.GetParentDepts();
                    
                    for (int j = 0; j < deps.Length; j++)
                    {
                        Dept d = deps[j];

                        var st3 = d.GetStations().FirstOrDefault(p => (p.GetOrder() == 1));
                        ps = st3 != null ? st3.GetPersonnels() : new Personnel[0];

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
