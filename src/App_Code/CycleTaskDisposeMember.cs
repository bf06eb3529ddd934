/*
 * Represents one member's handling result for a periodic task as a hierarchy node and keeps it in
 * step with the App_Plan_Cycle_Dispose_Member table. Each property setter stores a new value and
 * calls SetDirty only when it differs from the current one, so callers edit the object in memory.
 * The OnAddNew, OnModify and OnRemove overrides do the database work. Each of them copies the
 * fields to or from a row of the data context taken from Context.DbContext and submits at once,
 * storing the task and the member as Guid strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Common;
using System.Data.SqlClient;
using System.Data;

/*
 * 周工作任务处理结果成员
 */
namespace Applications.Plan
{
    public class CycleTaskDisposeMember : JALSALIA.Common.HierarchyModel.Node
    {
        private CycleTask _CycleTask;
        private SimpleMemberInfo _Member;
        private double _WorkScale;
        private double _CompleteScale;
        private string _Content;
        private string _Accessories;
        private string _Memo;
        private string _Auditing;
        private string _Examine;

        /// <summary>
        /// Gives a new record a fresh Guid. The Guid-taking overload instead reuses a known Id, so
        /// the object matches an existing row's id column.
        /// </summary>
        internal CycleTaskDisposeMember() : base(Guid.NewGuid())
        {
        }

        internal CycleTaskDisposeMember(Guid Id) : base(Id)
        {
        }

        public CycleTask CycleTask
        {
            get { return _CycleTask; }
            set
            {
                if (_CycleTask != value)
                {
                    _CycleTask = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Compares by Id rather than by reference, so assigning a different SimpleMemberInfo
        /// instance for the same member does not call SetDirty. When no member is set yet, any
        /// assignment calls it.
        /// </summary>
        public SimpleMemberInfo Member
        {
            get { return _Member; }
            set
            {
                if (_Member != null)
                {
                    if (_Member.Id != value.Id)
                    {
                        _Member = value;
                        this.SetDirty();
                    }
                }
                else
                {
                    _Member = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// WorkScale and CompleteScale use exact double equality: setting 0.5 over 0.5 leaves the
        /// node alone, while 0.5 over 0.49 calls SetDirty.
        /// </summary>
        public double WorkScale
        {
            get { return _WorkScale; }
            set
            {
                if (_WorkScale != value)
                {
                    _WorkScale = value;
                    this.SetDirty();
                }
            }
        }

        public double CompleteScale
        {
            get { return _CompleteScale; }
            set
            {
                if (_CompleteScale != value)
                {
                    _CompleteScale = value;
                    this.SetDirty();
                }
            }
        }

        public string Content
        {
            get { return _Content; }
            set
            {
                if (_Content != value)
                {
                    _Content = value;
                    this.SetDirty();
                }
            }
        }

        public string Memo
        {
            get { return _Memo; }
            set
            {
                if (_Memo != value)
                {
                    _Memo = value;
                    this.SetDirty();
                }
            }
        }

        public string Auditing
        {
            get { return _Auditing; }
            set
            {
                if (_Auditing != value)
                {
                    _Auditing = value;
                    this.SetDirty();
                }
            }
        }

        public string Examine
        {
            get { return _Examine; }
            set
            {
                if (_Examine != value)
                {
                    _Examine = value;
                    this.SetDirty();
                }
            }
        }

        public string Accessories
        {
            get { return _Accessories; }
            set
            {
                if (_Accessories != value)
                {
                    _Accessories = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Builds a new row from the current values and submits it immediately. CycleTask and
        /// Member must both be set, since their Id values are read to fill cycle_task_id and
        /// member. The row id is this node's Id, which is what OnModify and OnRemove later look up.
        /// </summary>
        protected override void OnAddNew()
        {
            App_PlanDataClassesDataContext dbContext = Context.DbContext;
            App_Plan_Cycle_Dispose_Member member = new App_Plan_Cycle_Dispose_Member();
            member.accessories = this.Accessories;
            member.auditing = this.Auditing;
            member.complete_scale = this.CompleteScale;
            member.content = this.Content;
            member.cycle_task_id = this.CycleTask.Id.ToString();
            member.examine = this.Examine;
            member.id = this.Id;
            member.member = this.Member.Id.ToString();
            member.memo = this.Memo;
            member.work_scale = this.WorkScale;

            dbContext.App_Plan_Cycle_Dispose_Member.InsertOnSubmit(member);
            dbContext.SubmitChanges();
        }

        protected override void OnModify()
        {
            App_PlanDataClassesDataContext dbContext = Context.DbContext;
            // Looks the row up by this node's Id. If no row exists, nothing is written and no
            // error is raised.
            App_Plan_Cycle_Dispose_Member member = dbContext.App_Plan_Cycle_Dispose_Member.Where(p => p.id == this.Id).FirstOrDefault();
            if (member != null)
            {
                member.accessories = this.Accessories;
                member.auditing = this.Auditing;
                member.complete_scale = this.CompleteScale;
                member.content = this.Content;
                member.cycle_task_id = this.CycleTask.Id.ToString();
                member.examine = this.Examine;
                member.member = this.Member.Id.ToString();
                member.memo = this.Memo;
                member.work_scale = this.WorkScale;

                dbContext.SubmitChanges();
            }
        }

        protected override void OnRemove()
        {
            // Removes this object from the factory's shared Items list before the row is deleted,
            // so the in-memory collection stops offering it.
            CycleTaskDisposeMemberFactory.Instance().Items.Remove(this);
            App_PlanDataClassesDataContext dbContext = Context.DbContext;
            // Deletes every row carrying this id; OnAddNew writes the node Id as id, so that is
            // zero or one row. When no row is found, the submit has nothing to do.
            dbContext.App_Plan_Cycle_Dispose_Member.DeleteAllOnSubmit(dbContext.App_Plan_Cycle_Dispose_Member.Where(p => p.id == this.Id));
            dbContext.SubmitChanges();
        }
    }
}
