/*
 * Represents one task in a plan hierarchy and keeps it in step with the App_Plan_Task and
 * App_Plan_Relationship tables through Context.DbContext. Property setters call SetDirty only when
 * a value actually changes, and ParentTask keeps the parent's ChildTasks list consistent in both
 * directions. Status and CompleteScale are never stored: they are worked out recursively from
 * child tasks or, for a leaf task, from its cycle tasks. OnAddNew, OnModify and OnRemove write the
 * row and its links to the database, and OnCustomUpdate passes the update or removal on to dispose
 * members, cycle tasks and child tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace Applications.Plan
{
	using JALSALIA.Common;
	using JALSALIA.Common.HierarchyModel;

	public partial class Task : LinkedNode
	{
        private bool _ParentTask_Inited = false;
        private Task _ParentTask;
       
        private string _Content;
        private bool _Force;
        /// <summary>
        /// Defaults to the local time at construction, so a new task has a creation time without
        /// any setter call. Only OnAddNew writes this value; OnModify leaves create_datetime
        /// unchanged.
        /// </summary>
        private DateTime _CreateDatetime = DateTime.Now;
        private DateTime _StartDatetime;
        /// <summary>
        /// The actual start and end times are nullable, unlike the planned StartDatetime and
        /// EndDatetime. They are written unchanged to start_fact_datetime and end_fact_datetime.
        /// </summary>
        private DateTime? _StartFactDatetime;
        private string _StartEvent;
        private DateTime _EndDatetime;
        private DateTime? _EndFactDatetime;
        private string _EndEvent;
        private double _Worktime;
        private string _Memo;
        /// <summary>
        /// The current cycle's values are stored in the start_scale, end_scale and cycle_content
        /// columns.
        /// </summary>
        private double _CurrCycleStartScale;
        private double _CurrCycleEndScale;
        private string _CurrCycleContent;

        /// <summary>
        /// These lists are created on first access and bound to this task as owner. ManageMembers
        /// and ViewMembers build theirs in their getters.
        /// </summary>
        private NodeList<SimpleMemberInfo> _ManageMembers;
        private NodeList<SimpleMemberInfo> _ViewMembers;
        private string _Accessories;
        private NodeList<DisposeMember> _DisposeMembers;
        private NodeList<CycleTask> _CycleTasks;
        private NodeList<Task> _ChildTasks;

        /// <summary>
        /// A new task gets a fresh Guid, which later becomes the id column in OnAddNew. The
        /// overload that takes an Id reuses a known identity instead.
        /// </summary>
        internal Task() : base(Guid.NewGuid()) { }
        internal Task(Guid Id) : base(Id) { }

        public Task ParentTask
        {
            get { return _ParentTask; }
            // Keeps both sides of the link consistent. The task is detached from the old parent's
            // ChildTasks and attached to the new parent's ChildTasks. The Contains check stops the
            // same task being added twice. Assigning the current parent does nothing, and
            // assigning null only detaches. Example: moving a task from parent A to parent B
            // removes it from A.ChildTasks and adds it to B.ChildTasks, and A, this task and B are
            // all marked dirty.
            set
            {
                if (_ParentTask != value)
                {
                    if (_ParentTask != null)
                    {
                        _ParentTask.ChildTasks.Remove(this);
                        _ParentTask.SetDirty();
                    }
                    _ParentTask = value;
                    SetDirty();
                    if (_ParentTask != null)
                    {
                        if (!_ParentTask.ChildTasks.Contains(this))
                        {
                            _ParentTask.ChildTasks.Add(this);
                            _ParentTask.SetDirty();
                        }
                    }
                }
            }
        }

        public string Content
        {
            get { return _Content; }
            set
            {
                // Comparing before assigning means that setting an equal value does not mark the
                // task dirty, so it causes no extra database write. The string comparison is by
                // value, and null is handled as an ordinary value. Every other simple setter in
                // this class follows the same pattern.
                if (_Content != value)
                {
                    _Content = value;
                    SetDirty();
                }
            }
        }

        public bool Force
        {
            get { return _Force; }
            set
            {
                if (_Force != value)
                {
                    _Force = value;
                    SetDirty();
                }
            }
        }

        public DateTime CreateDatetime
        {
            get { return _CreateDatetime; }
            set
            {
                if (_CreateDatetime != value)
                {
                    _CreateDatetime = value;
                    SetDirty();
                }
            }
        }

        public DateTime StartDatetime
        {
            get { return _StartDatetime; }
            set
            {
                if (_StartDatetime != value)
                {
                    _StartDatetime = value;
                    SetDirty();
                }
            }
        }

        public DateTime? StartFactDatetime
        {
            get { return _StartFactDatetime; }
            set
            {
                if (_StartFactDatetime != value)
                {
                    _StartFactDatetime = value;
                    SetDirty();
                }
            }
        }

        public string StartEvent
        {
            get { return _StartEvent; }
            set
            {
                if (_StartEvent != value)
                {
                    _StartEvent = value;
                    SetDirty();
                }
            }
        }

        public DateTime EndDatetime
        {
            get { return _EndDatetime; }
            set
            {
                if (_EndDatetime != value)
                {
                    _EndDatetime = value;
                    SetDirty();
                }
            }
        }

        public DateTime? EndFactDatetime
        {
            get { return _EndFactDatetime; }
            set
            {
                if (_EndFactDatetime != value)
                {
                    _EndFactDatetime = value;
                    SetDirty();
                }
            }
        }

        public string EndEvent
        {
            get { return _EndEvent; }
            set
            {
                if (_EndEvent != value)
                {
                    _EndEvent = value;
                    SetDirty();
                }
            }
        }

        public double Worktime
        {
            get { return _Worktime; }
            set
            {
                if (_Worktime != value)
                {
                    _Worktime = value;
                    SetDirty();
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
                    SetDirty();
                }
            }
        }

        public StatusType Status
        {
            // A task with no children and no cycle tasks is Ready. A leaf with cycle tasks is
            // Running while any cycle task is not Completed. Even when every cycle task is
            // Completed, the leaf also needs CompleteScale to equal exactly 100. For example, two
            // completed cycles with scales 60 and 40 give Completed, while 50 and 40 give Running.
            get
            {
                if (ChildTasks.Count() == 0)
                {
                    if (CycleTasks.Count() == 0)
                    {
                        return Plan.StatusType.Ready;
                    }
                    else
                    {
                        foreach (CycleTask task in CycleTasks)
                        {
                            if (task.Status != Plan.StatusType.Completed)
                            {
                                return Plan.StatusType.Running;
                            }
                        }

                        // This is an exact floating-point comparison, so a sum such as 99.999 does
                        // not count as complete.
                        if (CompleteScale == 100)
                        {
                            return Plan.StatusType.Completed;
                        }
                        else
                        {
                            return Plan.StatusType.Running;
                        }
                    }
                }
                else
                {
                    // For a parent task, any Running child makes the parent Running. Only when
                    // every child is Completed is the parent Completed; any other mix, such as one
                    // Ready child and one Completed child, gives Ready. Each child's Status is
                    // computed recursively, possibly twice, so the cost grows with the size of the
                    // subtree.
                    foreach (Task child in ChildTasks)
                    {
                        if (child.Status == Plan.StatusType.Running)
                        {
                            return Plan.StatusType.Running;
                        }
                    }

                    bool completed = true;
                    foreach (Task child in ChildTasks)
                    {
                        if (child.Status != Plan.StatusType.Completed)
                        {
                            completed = false;
                            break;
                        }
                    }

                    if (completed)
                    {
                        return Plan.StatusType.Completed;
                    }
                    else
                    {
                        return Plan.StatusType.Ready;
                    }
                }
            }
        }

        public double CurrCycleStartScale
        {
            get { return _CurrCycleStartScale; }
            set 
            {
                if (_CurrCycleStartScale != value)
                {
                    _CurrCycleStartScale = value;
                    SetDirty();
                }
            }
        }

        public double CurrCycleEndScale
        {
            get { return _CurrCycleEndScale; }
            set
            {
                if (_CurrCycleEndScale != value)
                {
                    _CurrCycleEndScale = value;
                    SetDirty();
                }
            }
        }

        public string CurrCycleContent
        {
            get { return _CurrCycleContent; }
            set
            {
                if (_CurrCycleContent != value)
                {
                    _CurrCycleContent = value;
                    SetDirty();
                }
            }
        }

        public double CompleteScale
        {
            // A leaf adds up its cycle tasks' CompleteScale values without averaging them, and a
            // leaf with no cycle tasks gives 0. A parent gives the mean of its children's values;
            // for example, children at 100, 50 and 0 give 150 / 3 = 50. The division only runs
            // when there is at least one child, so it never divides by zero.
            get
            {
                double completeScale = 0;

                if (ChildTasks.Count() == 0)
                {
                    foreach (CycleTask task in CycleTasks)
                    {
                        completeScale += task.CompleteScale;
                    }
                }
                else
                {
                    foreach (Task task in ChildTasks)
                    {
                        completeScale += task.CompleteScale;
                    }
                    completeScale /= ChildTasks.Count();
                }

                return completeScale;
            }
        }

        /// <summary>
        /// The list is returned as a live IList, so callers change the members directly. OnAddNew
        /// and OnModify save the member Ids as one ';'-separated string.
        /// </summary>
        public IList<SimpleMemberInfo> ManageMembers
        {
            get
            {
                if (_ManageMembers == null)
                {
                    _ManageMembers = new NodeList<SimpleMemberInfo>(this);
                }
                return _ManageMembers;
            }
        }

        public IList<SimpleMemberInfo> ViewMembers
        {
            get
            {
                if (_ViewMembers == null)
                {
                    _ViewMembers = new NodeList<SimpleMemberInfo>(this);
                }
                return _ViewMembers;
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
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// The task row is inserted and submitted before any relationship rows are written. Each
        /// member list becomes its Ids joined by ';', so two members give "id1;id2" and an empty
        /// list gives an empty string. A task with no parent is stored with Guid.Empty as
        /// parent_task_id.
        /// </summary>
        protected override void OnAddNew()
        {
            App_PlanDataClassesDataContext DbContext = Context.DbContext;

            var task = new App_Plan_Task()
            {
                accessories = this.Accessories,
                create_datetime = this.CreateDatetime,
                content = this.Content,
                cycle_content = this.CurrCycleContent,
                end_datetime = this.EndDatetime,
                end_event = this.EndEvent,
                end_fact_datetime = this.EndFactDatetime,
                end_scale = this.CurrCycleEndScale,
                force = this.Force,
                id = this.Id,
                manage_members = string.Join(";", this.ManageMembers.Select(p => p.Id.ToString()).ToArray()),
                memo = this.Memo,
                name = this.Name,
                parent_task_id = ParentTask != null ? ParentTask.Id : Guid.Empty,
                start_datetime = this.StartDatetime,
                start_event = this.StartEvent,
                start_fact_datetime = this.StartFactDatetime,
                start_scale = this.CurrCycleStartScale,
                view_members = string.Join(";", this.ViewMembers.Select(p => p.Id.ToString()).ToArray()),
                worktime = this.Worktime
            };
            DbContext.App_Plan_Task.InsertOnSubmit(task);
            DbContext.SubmitChanges();

            // Only links where this task is the successor are written here. A row is inserted only
            // when no row for the same previous/next pair exists yet, so saving again does not
            // duplicate the link. Parameter is cast to TaskRelationshipParameter, so a parameter
            // of any other type throws InvalidCastException. After a successful insert the link is
            // marked Created.
            foreach (var relationship in Previoues)
            {
                var relationdto = DbContext.App_Plan_Relationship.Where(p => p.previous_task_id == relationship.Previous.Id &&
                    p.task_id == relationship.Next.Id).FirstOrDefault();

                if (relationdto == null)
                {
                    var parameter = (TaskRelationshipParameter)relationship.Parameter;
                    relationdto = new App_Plan_Relationship()
                    {
                        delay = parameter.Delay,
                        fire_scale = parameter.FireScale,
                        previous_task_id = relationship.Previous.Id,
                        task_id = relationship.Next.Id
                    };

                    DbContext.App_Plan_Relationship.InsertOnSubmit(relationdto);
                    DbContext.SubmitChanges();

                    relationship.SerializStatus = SerializStatusType.Created;
                }
            }
        }
 
        protected override void OnModify()
        {
            App_PlanDataClassesDataContext DbContext = Context.DbContext;

            // If no row has this Id, the field copy is skipped, but the relationship sync below
            // still runs. The row's id and create_datetime are left as they were first inserted.
            var task = DbContext.App_Plan_Task.Where(p => p.id == Id).FirstOrDefault();
            if (task != null)
            {
                task.accessories = this.Accessories;
                task.content = this.Content;
                task.cycle_content = this.CurrCycleContent;
                task.end_datetime = this.EndDatetime;
                task.end_event = this.EndEvent;
                task.end_fact_datetime = this.EndFactDatetime;
                task.end_scale = this.CurrCycleEndScale;
                task.force = this.Force;
                task.manage_members = string.Join(";", this.ManageMembers.Select(p => p.Id.ToString()).ToArray());
                task.memo = this.Memo;
                task.name = this.Name;
                task.parent_task_id = ParentTask != null ? ParentTask.Id : Guid.Empty;
                task.start_datetime = this.StartDatetime;
                task.start_event = this.StartEvent;
                task.start_fact_datetime = this.StartFactDatetime;
                task.start_scale = this.CurrCycleStartScale;
                task.view_members = string.Join(";", this.ViewMembers.Select(p => p.Id.ToString()).ToArray());
                task.worktime = this.Worktime;
                DbContext.SubmitChanges();
            }

            // Removes the stored outgoing links whose successor is no longer in Nexts, so links
            // dropped in memory disappear from the table. If Nexts is empty, every row with this
            // task as predecessor is deleted. These deletions are submitted before any links are
            // inserted or updated.
            DbContext.App_Plan_Relationship.DeleteAllOnSubmit(DbContext.App_Plan_Relationship.Where(t => 
                t.previous_task_id == this.Id && !Nexts.Select(c => c.Next.Id).Contains(t.task_id)));
            DbContext.SubmitChanges();

            // An incoming link is written only when its predecessor already has a task row. A
            // missing link row is inserted. An existing row gets new delay and fire_scale values
            // only when the link is marked Modified. In both cases the link is then marked
            // Created, so the next save skips it.
            foreach (var relationship in Previoues)
            {
                var taskdto = DbContext.App_Plan_Task.Where(p => p.id == relationship.Previous.Id).FirstOrDefault();
                var relationdto = DbContext.App_Plan_Relationship.Where(p => p.previous_task_id == relationship.Previous.Id &&
                    p.task_id == relationship.Next.Id).FirstOrDefault();

                if (taskdto != null)
                {
                    var parameter = (TaskRelationshipParameter)relationship.Parameter;
                    if (relationdto == null)
                    {
                        relationdto = new App_Plan_Relationship()
                        {
                            delay = parameter.Delay,
                            fire_scale = parameter.FireScale,
                            previous_task_id = relationship.Previous.Id,
                            task_id = relationship.Next.Id
                        };

                        DbContext.App_Plan_Relationship.InsertOnSubmit(relationdto);
                        DbContext.SubmitChanges();
                        relationship.SerializStatus = SerializStatusType.Created;
                    }
                    else
                    {
                        if (relationship.SerializStatus == SerializStatusType.Modified)
                        {
                            relationdto.delay = parameter.Delay;
                            relationdto.fire_scale = parameter.FireScale;
                            DbContext.SubmitChanges();
                            relationship.SerializStatus = SerializStatusType.Created;
                        }
                    }
                }
            }

            // Outgoing links are never inserted here, only updated. Each link marked Modified has
            // its delay and fire_scale copied onto the matching row, is submitted, and is then
            // marked Created.
            foreach (var relationship in Nexts)
            {
                if (relationship.SerializStatus == SerializStatusType.Modified)
                {
                    var relationdto = DbContext.App_Plan_Relationship.Where(p => p.previous_task_id == relationship.Previous.Id &&
                        p.task_id == relationship.Next.Id).FirstOrDefault();

                    var parameter = (TaskRelationshipParameter)relationship.Parameter;
                    relationdto.delay = parameter.Delay;
                    relationdto.fire_scale = parameter.FireScale;
                    DbContext.SubmitChanges();
                    relationship.SerializStatus = SerializStatusType.Created;
                }
            }
        }
 
        /// <summary>
        /// The task is first removed from the TaskFactory instance's Items collection. Its row and
        /// every relationship row where it is either the predecessor or the successor are then
        /// deleted in a single SubmitChanges. The rows of dispose members, cycle tasks and child
        /// tasks are not touched here; OnCustomUpdate is where removal reaches them.
        /// </summary>
        protected override void OnRemove()
        {
            TaskFactory.Instance().Items.Remove(this);

            App_PlanDataClassesDataContext DbContext = Context.DbContext;
            DbContext.App_Plan_Task.DeleteAllOnSubmit(DbContext.App_Plan_Task.Where(p => p.id == Id));
            DbContext.App_Plan_Relationship.DeleteAllOnSubmit(DbContext.App_Plan_Relationship.Where(p => p.previous_task_id == Id || p.task_id == Id)); 
            DbContext.SubmitChanges();
        }

        /// <summary>
        /// Dispose members, then cycle tasks, then child tasks are each visited from the last index
        /// to the first. Each element is fetched with ElementAtOrDefault and checked for null, so
        /// an element leaving the list during Remove or Update does not invalidate the indexes
        /// still to be visited. When this task's SerializStatus is Deleted, each owned node has
        /// Remove called before its Update, so its own removal is saved too. Otherwise each owned
        /// node is only updated.
        /// </summary>
        protected override void OnCustomUpdate()
        {
            for (int i = DisposeMembers.Count() -1 ; i >= 0 ; i --)
            {
                DisposeMember processingNode = DisposeMembers.ElementAtOrDefault(i);
                if (processingNode != null)
                {
                    if (SerializStatus == SerializStatusType.Deleted)
                    {
                        processingNode.Remove();
                    }

                    processingNode.Update();
                }
            }

            for (int i = CycleTasks.Count() - 1; i >= 0; i--)
            {
                CycleTask processingNode = CycleTasks.ElementAtOrDefault(i);
                if (processingNode != null)
                {
                    if (SerializStatus == SerializStatusType.Deleted)
                    {
                        processingNode.Remove();
                    }

                    processingNode.Update();
                }
            }

            for (int i = ChildTasks.Count() - 1; i >= 0; i--)
            {
                Task processingNode = ChildTasks.ElementAtOrDefault(i);
                if (processingNode != null)
                {
                    if (SerializStatus == SerializStatusType.Deleted)
                    {
                        processingNode.Remove();
                    }

                    processingNode.Update();
                }
            }
        }
    }
}
