/*
 * Models a personnel member that adds a user name and password to the shared member fields and
 * copies them to and from an App_Member row. Check rejects a user name already held by another
 * personnel row. Stations are the member's Station parents, and departments are gathered through
 * those stations with duplicates removed. Delete also removes the matching App_Member_User row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALSALIA.Members
{
    /// <summary>人员：可在多个岗位中，用户名唯一</summary>
    public class Personnel : MemberCommon
    {
        public Personnel() : base(MemberType.Personnel) { }

        public string UserName { get; set; }
        public string Password { get; set; }

        internal override void FromRow(App_Member row)
        {
            base.FromRow(row);
            this.UserName = row.UserName;
            this.Password = row.Password;
        }

        internal override void ToRow(App_Member row)
        {
            base.ToRow(row);
            row.UserName = this.UserName;
            row.Password = this.Password;
        }

        internal override void Check(MembersDataContext dc)
        {
            // The ID comparison leaves out this member's own row, so checking an existing person
            // whose user name is unchanged passes. Only Personnel rows are compared, so a member
            // of another type with the same name does not conflict.
            if (dc.App_Member.Any(m => m.Type == (int)MemberType.Personnel && m.UserName == this.UserName && m.ID != this.ID))
                throw new RepeatedUserNameException(this.UserName);
        }

        /// <summary>人员所在的岗位（按人员的岗位顺序）</summary>
        public override Station[] GetStations()
        {
            return this.GetParents(MemberType.Station).Cast<Station>().ToArray();
        }

        /// <summary>人员所在岗位的部门</summary>
        public override Dept[] GetParentDepts()
        {
            // A department reached through two stations would appear twice after SelectMany;
            // Distinct drops the repeat using Dept's own equality.
            return this.GetStations().SelectMany(s => s.GetParentDepts()).Distinct().ToArray();
        }

        /// <summary>设置岗位在人员的各岗位中的顺序</summary>
        public void SetOrder(Station s, int order)
        {
            // The station is passed as parent and this person as child, with the order in the
            // fourth argument. Station.SetOrder(Personnel, int) sets the same pair through the
            // third argument instead.
            SetTaxis(s.ID, this.ID, null, order);
        }

        /// <summary>删除人员，连同人员档案</summary>
        public override void Delete()
        {
            base.Delete();
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Runs after base.Delete in its own data context, so the profile row is removed
                // only if the base deletion did not throw.
                dc.ExecuteCommand("DELETE FROM dbo.App_Member_User WHERE ID = {0}", this.ID);
            }
        }
    }
}
