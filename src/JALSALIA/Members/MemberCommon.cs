/*
 * Base for members stored in App_Member, with the hierarchy kept as App_Member_Relation rows. Each
 * row links a parent to a member and carries two orders: Taxis among the parent's children and
 * ParentTaxis among the member's parents. Load turns a row into the matching subclass. Reads and
 * writes each open their own MembersDataContext and submit at once, so objects are detached copies
 * and property changes reach the database only through Update. Equality and hashing use ID alone,
 * which lets Distinct and Equals treat separately loaded copies as one member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.Members
{
    /// <summary>成员（部门、岗位、人员、角色）的公共部分</summary>
    public abstract class MemberCommon
    {
        protected MemberCommon(MemberType type)
        {
            // New members get a fresh ID, which FromRow overwrites when loading. Name starts empty
            // to satisfy the NOT NULL column.
            this.ID = Guid.NewGuid();
            this.Type = type;
            this.Name = string.Empty;
        }

        public Guid ID { get; private set; }
        public MemberType Type { get; private set; }
        public string Name { get; set; }
        public string Explain { get; set; }
        public bool Frozen { get; set; }

        #region 数据行
        internal virtual void FromRow(App_Member row)
        {
            // Type is not read here; it comes from the subclass constructor that Load picks.
            this.ID = row.ID;
            this.Name = row.Name;
            this.Explain = row.Explain;
            this.Frozen = row.Frozen;
        }

        internal virtual void ToRow(App_Member row)
        {
            row.ID = this.ID;
            row.Type = (int)this.Type;
            // A null Name is saved as empty because the column is NOT NULL.
            row.Name = this.Name ?? string.Empty;
            row.Explain = this.Explain;
            row.Frozen = this.Frozen;
        }

        /// <summary>由数据行生成对应类型的成员</summary>
        internal static MemberCommon Load(App_Member row)
        {
            if (row == null) return null;
            MemberCommon m;
            // Dept, Station and Personnel map to their own classes. Role, Group and any other
            // value load as Role, so a row of type 4 becomes a Role.
            switch ((MemberType)row.Type)
            {
                case MemberType.Dept: m = new Dept(); break;
                case MemberType.Station: m = new Station(); break;
                case MemberType.Personnel: m = new Personnel(); break;
                default: m = new Role(); break;
            }
            m.FromRow(row);
            return m;
        }
        #endregion

        #region 下级与上级
        /// <summary>直接下级成员（按类型、顺序），type为null时取所有类型</summary>
        internal MemberCommon[] GetChildren(MemberType? type)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Ordered by member type, then Taxis, so an unfiltered list gives departments,
                // then stations, then personnel, then roles.
                var q = from r in dc.App_Member_Relation
                        join m in dc.App_Member on r.MemberID equals m.ID
                        where r.ParentID == this.ID
                        orderby m.Type, r.Taxis
                        select m;
                // The type filter is added after ordering; the query still runs as one SQL
                // statement.
                if (type.HasValue) q = q.Where(m => m.Type == (int)type.Value);
                // ToList fetches the rows before the context is disposed; Load builds objects from
                // them.
                return q.ToList().Select(m => Load(m)).ToArray();
            }
        }

        /// <summary>直接上级成员（按顺序）</summary>
        internal MemberCommon[] GetParents(MemberType type)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // ParentTaxis orders the parents, so the first parent is the one with the lowest
                // ParentTaxis.
                return (from r in dc.App_Member_Relation
                        join m in dc.App_Member on r.ParentID equals m.ID
                        where r.MemberID == this.ID && m.Type == (int)type
                        orderby r.ParentTaxis
                        select m).ToList().Select(m => Load(m)).ToArray();
            }
        }

        /// <summary>把成员加到本成员之下，新成员先保存；顺序排在同类成员之后（不小于first）</summary>
        internal void InsertChild(MemberCommon child, int first)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // A member not yet in App_Member is checked and inserted together with the
                // relation in one SubmitChanges.
                if (!dc.App_Member.Any(m => m.ID == child.ID))
                {
                    // If Check throws, nothing is submitted.
                    child.Check(dc);
                    App_Member row = new App_Member();
                    child.ToRow(row);
                    dc.App_Member.InsertOnSubmit(row);
                }
                // The relation key is the parent and member pair, so an existing link adds nothing
                // and the child keeps its order.
                if (!dc.App_Member_Relation.Any(r => r.ParentID == this.ID && r.MemberID == child.ID))
                {
                    // Finds the highest Taxis among this member's children of the child's type.
                    // Example: stations at 2 and 3 give Math.Max(2, 4) = 4; with no stations,
                    // Math.Max(2, 1) = 2.
                    int? taxis = (from r in dc.App_Member_Relation
                                  join m in dc.App_Member on r.MemberID equals m.ID
                                  where r.ParentID == this.ID && m.Type == (int)child.Type
                                  select (int?)r.Taxis).Max();
                    // Finds the highest ParentTaxis among the child's parents of this member's
                    // type. A person already under two stations with orders 1 and 2 gets 3 for the
                    // new one.
                    int? parentTaxis = (from r in dc.App_Member_Relation
                                        join m in dc.App_Member on r.ParentID equals m.ID
                                        where r.MemberID == child.ID && m.Type == (int)this.Type
                                        select (int?)r.ParentTaxis).Max();
                    dc.App_Member_Relation.InsertOnSubmit(new App_Member_Relation()
                    {
                        ParentID = this.ID,
                        MemberID = child.ID,
                        Taxis = Math.Max(first, (taxis ?? 0) + 1),
                        ParentTaxis = (parentTaxis ?? 0) + 1
                    });
                }
                dc.SubmitChanges();
            }
        }

        /// <summary>把成员从本成员之下去掉</summary>
        internal void DeleteChild(MemberCommon child)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Only the link is removed; the child's member row stays.
                dc.App_Member_Relation.DeleteAllOnSubmit(dc.App_Member_Relation.Where(r => r.ParentID == this.ID && r.MemberID == child.ID));
                dc.SubmitChanges();
            }
        }

        /// <summary>设置成员在上级中的顺序（taxis）或上级在成员中的顺序（parentTaxis）</summary>
        internal static void SetTaxis(Guid parentID, Guid memberID, int? taxis, int? parentTaxis)
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // A null argument leaves that order unchanged; when no link exists, nothing is
                // updated.
                foreach (App_Member_Relation r in dc.App_Member_Relation.Where(r => r.ParentID == parentID && r.MemberID == memberID))
                {
                    if (taxis.HasValue) r.Taxis = taxis.Value;
                    if (parentTaxis.HasValue) r.ParentTaxis = parentTaxis.Value;
                }
                dc.SubmitChanges();
            }
        }

        /// <summary>在上级部门中的顺序</summary>
        internal int GetTaxisInDept()
        {
            // Uses the first parent department by ParentTaxis; having no parent department or no
            // matching row both give 0.
            Dept dept = this.GetParentDepts().FirstOrDefault();
            if (dept == null) return 0;
            using (MembersDataContext dc = new MembersDataContext())
            {
                return dc.App_Member_Relation.Where(r => r.ParentID == dept.ID && r.MemberID == this.ID).Select(r => r.Taxis).FirstOrDefault();
            }
        }

        /// <summary>保存前的检查</summary>
        internal virtual void Check(MembersDataContext dc)
        {
        }
        #endregion

        public virtual Dept[] GetParentDepts()
        {
            // The cast holds because Load makes a Dept for every row of type Dept.
            return this.GetParents(MemberType.Dept).Cast<Dept>().ToArray();
        }

        public Dept[] GetAllParentDepts()
        {
            // Walks upward: each parent department is followed by all of its ancestors, with
            // repeats removed by ID. Example: a member under A, with A under Root, gives A then
            // Root.
            return Gather(this.GetParentDepts(), d => d.GetAllParentDepts());
        }

        /// <summary>部门连同逐级取得的部门</summary>
        static Dept[] Gather(Dept[] depts, Func<Dept, Dept[]> next)
        {
            // Duplicates arise when departments share an ancestor or descendant; Distinct removes
            // them using the ID-based Equals.
            List<Dept> all = new List<Dept>();
            foreach (Dept d in depts)
            {
                all.Add(d);
                all.AddRange(next(d));
            }
            return all.Distinct().ToArray();
        }

        public virtual Station[] GetStations()
        {
            return this.GetChildren(MemberType.Station).Cast<Station>().ToArray();
        }

        public Personnel[] GetPersonnels()
        {
            return this.GetChildren(MemberType.Personnel).Cast<Personnel>().ToArray();
        }

        public Personnel[] GetAllChildPersonnels()
        {
            List<Personnel> personnels = new List<Personnel>();
            // Personnel children are collected, and every other child, such as a department or
            // station, is searched further. Distinct removes a person reached through several
            // stations.
            foreach (MemberCommon m in this.GetChildren(null))
            {
                if (m.Type == MemberType.Personnel) personnels.Add((Personnel)m);
                else personnels.AddRange(m.GetAllChildPersonnels());
            }
            return personnels.Distinct().ToArray();
        }

        public Dept[] GetChildDepts()
        {
            return this.GetChildren(MemberType.Dept).Cast<Dept>().ToArray();
        }

        public Dept[] GetAllChildDepts()
        {
            return Gather(this.GetChildDepts(), d => d.GetAllChildDepts());
        }

        /// <summary>成员的应用程序设置，没有则为null</summary>
        public JALSALIA.MemberApplication.Application GetApplication()
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // The root application row is the one for this member with no ParentID; the result
                // is null when there is none.
                return JALSALIA.MemberApplication.Application.Load(dc.App_Member_Application.FirstOrDefault(a => a.MemberID == this.ID && a.ParentID == null));
            }
        }

        /// <summary>成员XML：元素名为成员类型，属性ID、Name、Explain、Frozen，子元素为下级成员</summary>
        public XElement ToXElement()
        {
            // The element name is the member type, such as Dept, and XAttribute writes Frozen as
            // true or false.
            XElement x = new XElement(this.Type.ToString(),
                new XAttribute("ID", this.ID),
                new XAttribute("Name", this.Name ?? string.Empty),
                new XAttribute("Explain", this.Explain ?? string.Empty),
                new XAttribute("Frozen", this.Frozen));
            // Recurses over children of all types, with one query per member.
            foreach (MemberCommon m in this.GetChildren(null)) x.Add(m.ToXElement());
            return x;
        }

        /// <summary>保存成员的修改</summary>
        public void Update()
        {
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Check runs before the row is fetched, so a failing check leaves the database
                // unchanged.
                this.Check(dc);
                // Single throws when the member row does not exist, so Update cannot create a
                // member.
                App_Member row = dc.App_Member.Single(m => m.ID == this.ID);
                this.ToRow(row);
                dc.SubmitChanges();
            }
        }

        /// <summary>删除成员及其所属关系（部门连同下级部门和岗位）</summary>
        public virtual void Delete()
        {
            JALSALIA.MemberApplication.Application application = this.GetApplication();
            if (application != null)
            {
                // The XML is taken before deletion so the handler still receives the removed tree.
                XElement old = application.ToXElement();
                application.Delete();
                Extensions.MemberApplication.OnDeleteEventHandler(new Extensions.MemberApplication.DeleteEventArgs(this, old));
            }
            using (MembersDataContext dc = new MembersDataContext())
            {
                // Links where this member is parent or child are removed in the same submit as the
                // member row.
                dc.App_Member_Relation.DeleteAllOnSubmit(dc.App_Member_Relation.Where(r => r.ParentID == this.ID || r.MemberID == this.ID));
                dc.App_Member.DeleteAllOnSubmit(dc.App_Member.Where(m => m.ID == this.ID));
                dc.SubmitChanges();
            }
        }

        public override bool Equals(object obj)
        {
            MemberCommon m = obj as MemberCommon;
            // Any two members with the same ID are equal, whatever their subtype.
            return m != null && m.ID == this.ID;
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
