/*
 * Reads and deletes trees of member application rows, where each row points to its parent by
 * ParentID and is ordered among its siblings by Taxis. Every query opens its own
 * MembersDataContext, so objects are detached snapshots and tree walks issue one query per node.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using JALSALIA.Members;

namespace JALSALIA.MemberApplication
{
    /// <summary>成员应用程序设置：一棵应用节点树，每个节点指向程序库中的一个程序</summary>
    public class Application
    {
        /// <summary>
        /// Private, so instances come only from Load, which returns null for a missing row.
        /// </summary>
        private Application() { }

        public Guid ID { get; private set; }
        public Guid ProgramID { get; private set; }

        internal static Application Load(App_Member_Application row)
        {
            return row == null ? null : new Application() { ID = row.ID, ProgramID = row.ProgramID };
        }

        /// <summary>下级应用</summary>
        Application[] GetChildren()
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // ToList runs the query while the context is still open; Load then works on the
                // fetched rows.
                return dc.App_Member_Application.Where(a => a.ParentID == this.ID).OrderBy(a => a.Taxis).ToList().Select(a => Load(a)).ToArray();
            }
        }

        /// <summary>应用XML：元素Application，属性ID、ProgramID，子元素为下级应用</summary>
        public XElement ToXElement()
        {
            XElement x = new XElement("Application", new XAttribute("ID", this.ID), new XAttribute("ProgramID", this.ProgramID));
            // Recurses depth first, so the XML nests exactly as the parent links do.
            foreach (Application a in this.GetChildren()) x.Add(a.ToXElement());
            return x;
        }

        /// <summary>删除应用及其下级应用</summary>
        public void Delete()
        {
            // Children are deleted before this row, each in its own submit, so a failure partway
            // leaves the deeper rows already gone.
            foreach (Application a in this.GetChildren()) a.Delete();
            using (MembersDataContext dc = new MembersDataContext())
            {
                dc.App_Member_Application.DeleteAllOnSubmit(dc.App_Member_Application.Where(a => a.ID == this.ID));
                dc.SubmitChanges();
            }
        }
    }

    /// <summary>成员应用程序设置库</summary>
    public static class Instance
    {
        public static Application GetApplication(Guid id)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                return Application.Load(dc.App_Member_Application.FirstOrDefault(a => a.ID == id));
            }
        }
    }
}
