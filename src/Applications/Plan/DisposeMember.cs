/*
 * Holds one assignee of a plan task and saves it to the App_Plan_Dispose_Member table. Each
 * property setter marks the node dirty only when its value actually changes. The OnAddNew,
 * OnModify and OnRemove overrides each write through the shared Context.DbContext and call
 * SubmitChanges at once, so each change is its own database round trip. Removal also drops the
 * node from the DisposeMemberFactory singleton's Items collection before the row is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JALSALIA;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Common;

namespace Applications.Plan
{
    /// <summary>
    /// 处理人
    /// </summary>
    public class DisposeMember : JALSALIA.Common.HierarchyModel.Node
    {
        private Task _Task;
        private SimpleMemberInfo _Member;
        private double _WorkScale;
        private string _Content;
        private string _Memo;

        /// <summary>
        /// Used for a new assignee: it gets a fresh Guid, which OnAddNew later writes as the row
        /// id.
        /// </summary>
        internal DisposeMember()
            :base(Guid.NewGuid())
        {
        }
        /// <summary>
        /// Used when the node stands for an existing row, so later saves find that row by this Id.
        /// </summary>
        internal DisposeMember(Guid Id)
            : base(Id)
        {
        }

        /// <summary>
        /// 获取或设置任务
        /// </summary>
        public Task Task
        {
            get { return _Task; }
            set
            {
                if (_Task != value)
                {
                    _Task = value;
                    base.SetDirty();
                }
            }
        }

        /// <summary>
        /// 获取或设置处理人
        /// </summary>
        public SimpleMemberInfo Member
        {
            get { return _Member; }
            set
            {
                // Compares members by Id, not by reference, so assigning another instance with the
                // same Id leaves the node clean. While no member is set, any assignment is stored
                // and marks the node dirty.
                if (_Member == null || _Member.Id != value.Id)
                {
                    _Member = value;
                    base.SetDirty();
                }
            }
        }

        /// <summary>
        /// 获取或设置工作量,1为全部，0为零，0-1为部分
        /// </summary>
        public double WorkScale
        {
            get { return _WorkScale; }
            set
            {
                // This is an exact double comparison, so any different value, however small the
                // difference, marks the node dirty.
                if (_WorkScale != value)
                {
                    _WorkScale = value;
                    base.SetDirty();
                }
            }
        }
        /// <summary>
        /// 获取或设置完成情况描述
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set
            {
                if (_Content != value)
                {
                    _Content = value;
                    base.SetDirty();
                }
            }
        }
        
        /// <summary>
        /// 获取或设置备注
        /// </summary>
        public string Memo
        {
            get { return _Memo; }
            set
            {
                if (_Memo != value)
                {
                    _Memo = value;
                    base.SetDirty();
                }
            }
        }
        /// <summary>
        /// Member and Task must both be set before insert, because their Ids are read directly. The
        /// member Id is stored as a string, and the task Id is stored as it is.
        /// </summary>
        protected override void OnAddNew()
        {
            App_PlanDataClassesDataContext db = Context.DbContext;
            App_Plan_Dispose_Member item = new App_Plan_Dispose_Member()
            {
                content = Content,
                id = this.Id,
                member = this.Member.Id.ToString(),
                memo = Memo,
                task_id = this.Task.Id,
                work_scale = WorkScale
            };
            db.App_Plan_Dispose_Member.InsertOnSubmit(item);
            db.SubmitChanges();
        }

        protected override void OnModify()
        {
            App_PlanDataClassesDataContext db = Context.DbContext;
            // If no row has this Id, nothing is written and no error is raised.
            var member = db.App_Plan_Dispose_Member.Where(p => p.id == Id).FirstOrDefault();
            if (member != null)
            {
                member.content = Content;
                member.member = Member.Id.ToString();
                member.memo = Memo;
                member.task_id = this.Task.Id;
                member.work_scale = WorkScale;
                db.SubmitChanges();
            }
        }

        protected override void OnRemove()
        {
            // The node is taken out of the factory's cached Items first, so it drops from the
            // cache even if the delete below fails. The delete removes every row with this Id,
            // which is zero or one row.
            DisposeMemberFactory.Instance().Items.Remove(this);
            App_PlanDataClassesDataContext db = Context.DbContext;
            db.App_Plan_Dispose_Member.DeleteAllOnSubmit(db.App_Plan_Dispose_Member.Where(p => p.id == Id));
            db.SubmitChanges();
        }
    }
}
