/*
 * Adds departments and stations under a department, sets station orders, and moves or deletes
 * departments. All of this works through the relation rows handled in MemberCommon.
 */
using System;
using System.Linq;

namespace JALSALIA.Members
{
    /// <summary>部门：下设部门和岗位；顺序为0的岗位是分管领导岗位，为1的是负责人岗位</summary>
    public class Dept : MemberCommon
    {
        public Dept() : base(MemberType.Dept) { }

        public void InsertDept(Dept child)
        {
            // Child departments are ordered from 1 among departments.
            this.InsertChild(child, 1);
        }

        public void InsertStation(Station s)
        {
            // Stations start at 2, which keeps orders 0 and 1 free for the two leader stations.
            this.InsertChild(s, 2);
        }

        /// <summary>设置负责人岗位</summary>
        public void SetGovernor(Station s)
        {
            this.SetStationTaxis(s, 1);
        }

        /// <summary>设置分管领导岗位</summary>
        public void SetAssignGovernor(Station s)
        {
            this.SetStationTaxis(s, 0);
        }

        /// <summary>把岗位放到指定顺序上，原来在这个顺序上的岗位排到最后</summary>
        void SetStationTaxis(Station s, int taxis)
        {
            Station[] stations = this.GetStations();
            // last is the highest current order, or 1 when there are no stations. Example: with
            // orders 1, 2, 3 and SetGovernor called on the station at 3, last is 3, the station at
            // 1 moves to 4, and the chosen station takes 1.
            int last = stations.Select(t => t.GetOrder()).DefaultIfEmpty(1).Max();
            foreach (Station t in stations)
                if (!t.Equals(s) && t.GetOrder() == taxis) SetTaxis(this.ID, t.ID, ++last, null);
            // If s is not under this department, there is no relation row and nothing changes.
            SetTaxis(this.ID, s.ID, taxis, null);
        }

        /// <summary>设置在上级部门中的顺序</summary>
        public void SetOrder(int order)
        {
            // Only the first parent department by ParentTaxis is updated; without a parent nothing
            // happens.
            Dept parent = this.GetParentDepts().FirstOrDefault();
            if (parent != null) SetTaxis(parent.ID, this.ID, order, null);
        }

        /// <summary>移到另一个部门之下</summary>
        public void MoveTo(Dept target)
        {
            foreach (Dept parent in this.GetParentDepts()) parent.DeleteChild(this);
            // The department is appended after the target's existing child departments.
            target.InsertChild(this, 1);
        }

        /// <summary>删除部门，连同下级部门和岗位</summary>
        public override void Delete()
        {
            foreach (Dept d in this.GetChildDepts()) d.Delete();
            foreach (Station s in this.GetStations()) s.Delete();
            base.Delete();
        }
    }
}
