/*
 * Models a station member that sits under departments and holds personnel as children. Both
 * orderings go through SetTaxis with parent and child IDs: a station's order is written under each
 * of its departments, and a person's order is written with the station as parent.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>岗位：属于一个部门，下设人员</summary>
    public class Station : MemberCommon
    {
        public Station() : base(MemberType.Station) { }

        /// <summary>在部门中的顺序（0为分管领导岗位，1为负责人岗位）</summary>
        public int GetOrder()
        {
            return this.GetTaxisInDept();
        }

        /// <summary>把人员加到岗位中，新人员的用户名已被使用时抛出RepeatedUserNameException</summary>
        public void InsertPersonnel(Personnel p)
        {
            this.InsertChild(p, 1);
        }

        public void DeletePersonnel(Personnel p)
        {
            this.DeleteChild(p);
        }

        /// <summary>设置在部门中的顺序</summary>
        public void SetOrder(int order)
        {
            // The same order is written under every parent department; a station with no parent
            // department writes nothing.
            foreach (Dept parent in this.GetParentDepts()) SetTaxis(parent.ID, this.ID, order, null);
        }

        /// <summary>设置人员在岗位中的顺序</summary>
        public void SetOrder(Personnel p, int order)
        {
            // The order goes in the third argument, whereas Personnel.SetOrder passes it in the
            // fourth, so the two calls set different values for the same station–personnel pair.
            SetTaxis(this.ID, p.ID, order, null);
        }
    }
}
