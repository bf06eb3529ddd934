/*
 * Links one Task to one Cycle over a span from StartScale to EndScale, and carries text fields, a
 * status and a list of dispose members. It is stored as rows of App_Plan_Cycle_Task. Every
 * property setter calls SetDirty only when the new value differs from the stored one. The
 * overrides write the row through the shared Plan.Context.DbContext: OnAddNew inserts it, OnModify
 * overwrites it, OnRemove deletes it, and OnCustomUpdate updates each dispose member.
 * CycleTaskFactory is a singleton that creates new tasks already marked Added, and rebuilds tasks
 * from rows by loading the linked Cycle and Task through their own factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common.HierarchyModel;

namespace Applications.Plan
{
    public partial class CycleTask : Node
    {
        private Task _Task;
        private Cycle _Cycle;        
        private double _StartScale;
        private double _EndScale;        
        private string _Content;
        private string _Memo;
        private string _Auditing;
        private string _Examine;
        private StatusType _Status;
        private string _Accessories;
        private NodeList<CycleTaskDisposeMember> _CycleTaskDisposeMembers;

        internal CycleTask()
            : base(Guid.NewGuid())
        {
            // New tasks start as Ready. The factory and the loader both build through this
            // constructor, so Status holds a defined value before any setter runs.
            this._Status = StatusType.Ready;
        }

        protected CycleTask(Guid Id)
            : base(Id)
        {
            this._Status = StatusType.Ready;
        }

        /// <summary>
        /// 任务
        /// </summary>
        public Task Task
        {
            get { return _Task; }
            set
            {
                if (this._Task != value)
                {
                    this._Task = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 周期
        /// </summary>
        public Cycle Cycle
        {
            get { return _Cycle; }
            set
            {
                if (this._Cycle != value)
                {
                    this._Cycle = value;
                    this.SetDirty();
                }
            }
        }

        public StatusType Status
        {
            get { return _Status; }
            set
            {
                if (this._Status != value)
                {
                    this._Status = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 初始比例
        /// </summary>
        public double StartScale
        {
            get { return _StartScale; }
            set
            {
                if (this._StartScale != value)
                {
                    this._StartScale = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 结束比例
        /// </summary>
        public double EndScale
        {
            get { return _EndScale; }
            set
            {
                if (this._EndScale != value)
                {
                    this._EndScale = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return this._Content; }
            set
            {
                if (this._Content != value)
                {
                    this._Content = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 备忘信息
        /// </summary>
        public string Memo
        {
            get { return this._Memo; }
            set
            {
                if (this._Memo != value)
                {
                    this._Memo = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public string Auditing
        {
            get { return this._Auditing; }
            set
            {
                if (this._Auditing != value)
                {
                    this._Auditing = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 检查
        /// </summary>
        public string Examine
        {
            get { return this._Examine; }
            set
            {
                if (this._Examine != value)
                {
                    this._Examine = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 附件
        /// </summary>
        public string Accessories
        {
            get { return this._Accessories; }
            set
            {
                if (this._Accessories != value)
                {
                    this._Accessories = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// 已完成的比例
        /// </summary>
        public double CompleteScale
        {
            // Weights each dispose member's share by its own progress over this task's span. Every
            // status but Completed returns 0. With no members it also returns 0.
            get
            {
                double Scale = 0;
                if (this.Status == StatusType.Completed)
                {
                    // Example: StartScale 20 and EndScale 60 give a span of 40. A single member
                    // with WorkScale 100 and CompleteScale 100 adds 1 × 1 × 40 = 40, the whole
                    // span.
                    double ThisScale = this._EndScale - this._StartScale;
                    foreach (CycleTaskDisposeMember disposeMember in this.CycleTaskDisposeMembers)
                    {
                        Scale += (disposeMember.WorkScale / 100) * (disposeMember.CompleteScale / 100) * ThisScale;
                    }
                }
                return Scale;
            }
        }

        protected override void OnAddNew()
        {
            // Cycle and Task must both be set before insert, because their Ids are read with no
            // null check. Both Ids are stored as Guid strings.
            App_PlanDataClassesDataContext Context = Plan.Context.DbContext;
            App_Plan_Cycle_Task Entity = new App_Plan_Cycle_Task();
            Entity.accessories = this.Accessories;
            Entity.auditing = this.Auditing;
            Entity.content = this.Content;
            Entity.cycle_id = this.Cycle.Id.ToString();
            Entity.end_scale = this.EndScale;
            Entity.examine = this.Examine;
            Entity.id = this.Id;
            Entity.memo = this.Memo;
            Entity.name = this.Name;
            Entity.start_scale = this.StartScale;
            Entity.status = (int)this.Status;
            Entity.task_id = this.Task.Id.ToString();
            Context.App_Plan_Cycle_Task.InsertOnSubmit(Entity);
            // Submits at once, so each added task costs its own database round trip.
            Context.SubmitChanges();
        }

        protected override void OnModify()
        {
            App_PlanDataClassesDataContext Context = Plan.Context.DbContext;
            // If no row has this Id, the if below skips everything and nothing is written, with no
            // error raised.
            App_Plan_Cycle_Task Entity = Context.App_Plan_Cycle_Task.Where(p => p.id == this.Id).FirstOrDefault();
            if (Entity != null)
            {
                Entity.accessories = this.Accessories;
                Entity.auditing = this.Auditing;
                Entity.content = this.Content;
                // The id column is never rewritten. Only the mutable fields are copied onto the
                // existing row.
                Entity.cycle_id = this.Cycle.Id.ToString();
                Entity.end_scale = this.EndScale;
                Entity.examine = this.Examine;
                Entity.memo = this.Memo;
                Entity.name = this.Name;
                Entity.start_scale = this.StartScale;
                Entity.status = (int)this.Status;
                Entity.task_id = this.Task.Id.ToString();
                Context.SubmitChanges();
            }
        }

        protected override void OnRemove()
        {
            // Drops the task from the factory's in-memory list before deleting it, so the list no
            // longer returns the task even if the delete fails.
            CycleTaskFactory.Instance().Items.Remove(this);
            App_PlanDataClassesDataContext Context = Plan.Context.DbContext;
            // DeleteAllOnSubmit takes every row matching the Id, so zero matches is not an error.
            Context.App_Plan_Cycle_Task.DeleteAllOnSubmit(Context.App_Plan_Cycle_Task.Where(p => p.id == this.Id));
            Context.SubmitChanges();
        }

        protected override void OnCustomUpdate()
        {
            // Walks the members by index from last to first, so that if an Update removes its item
            // from the list, the indices not yet visited stay valid.
            for (int j = this.CycleTaskDisposeMembers.Count() - 1; j >= 0; j--)
            {
                // ElementAtOrDefault returns null rather than throwing when the list has shrunk
                // below j. The null check then skips that slot.
                CycleTaskDisposeMember item = this.CycleTaskDisposeMembers.ElementAtOrDefault(j);
                if (item != null)
                {
                    item.Update();
                }
            }
        }
    }

    public class CycleTaskFactory : NodeFactory<Applications.Plan.CycleTask>
    {
        /// <summary>
        /// Created once when the type is first used. The private constructor leaves Instance as the
        /// only way to reach it.
        /// </summary>
        private static readonly CycleTaskFactory _Factory = new CycleTaskFactory();
        private CycleTaskFactory()
        {
        }

        public static CycleTaskFactory Instance()
        {
            return _Factory;
        }

        public override CycleTask Create()
        {
            // Builds through the internal constructor, which assigns a fresh Guid.
            CycleTask Task = new CycleTask();
            // The text fields are set to empty rather than left null, so OnAddNew writes empty
            // strings to the row. Each assignment here also calls SetDirty, since null differs
            // from empty.
            Task.Accessories = string.Empty;
            Task.Auditing = string.Empty;
            Task.Content = string.Empty;
            Task.Examine = string.Empty;
            Task.Memo = string.Empty;
            Task.Name = string.Empty;
            Task.Status = StatusType.Ready;
            // Marks the task as Added and registers it in Items. Persisting it is then left to the
            // base node machinery.
            Task.SerializStatus = SerializStatusType.Added;
            this.Items.Add(Task);
            return Task;
        }

        public CycleTask Create(Task Task, Cycle Cycle)
        {
            // Builds on the parameterless Create, so the same defaults, status and Items
            // registration apply. It only sets the two links afterwards.
            CycleTask CycleTask = this.Create();
            CycleTask.Task = Task;
            CycleTask.Cycle = Cycle;
            return CycleTask;
        }

        protected override object GetEntity(Guid Id)
        {
            // Uses a new data context here rather than the shared Plan.Context.DbContext. Returns
            // null when no row has the Id.
            App_PlanDataClassesDataContext Context = new App_PlanDataClassesDataContext();
            return Context.App_Plan_Cycle_Task.Where(p => p.id == Id).FirstOrDefault();
        }

        protected override CycleTask LoadByEntity(object Entity)
        {
            // The entity is cast with as, so an object of any other type yields null, and the
            // first property read then throws.
            App_Plan_Cycle_Task Task = Entity as App_Plan_Cycle_Task;
            // The initializer runs each setter, so loaded values also pass through SetDirty. The
            // internal constructor's fresh Guid is replaced by the row's id.
            return new CycleTask()
            {
                Id = Task.id,
                Name = Task.name,
                Content = Task.content,
                Memo = Task.memo,
                EndScale = Task.end_scale,
                StartScale = Task.start_scale,
                Auditing = Task.auditing,
                Examine = Task.examine,
                Accessories = Task.accessories,
                Status = (StatusType)Task.status,
                Cycle = CycleFactory.Instance().Load(Task.cycle_id),
                Task = TaskFactory.Instance().Load(Task.task_id)
            };
        }

    }
}
