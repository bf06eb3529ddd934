/*
 * Models a role member whose children can be departments, stations or personnel; each of its three
 * methods forwards to the inherited child listing, insert or delete operation.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>角色：由部门、岗位、人员组成</summary>
    public class Role : MemberCommon
    {
        public Role() : base(MemberType.Role) { }

        public MemberCommon[] GetChildMembers()
        {
            return this.GetChildren(null);
        }

        public void InsertMember(MemberCommon m)
        {
            this.InsertChild(m, 1);
        }

        public void DeleteMember(MemberCommon m)
        {
            this.DeleteChild(m);
        }
    }
}
