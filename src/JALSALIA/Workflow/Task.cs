/*
 * Models one step of a flow instance handed to one person, and keeps it in the Basic_WfTask table.
 * Execute gets a RuntimeContext and, after saving the task (and, the first time, the flow
 * instance), either saves it, submits it or sends it back. Submit closes this task, checks how
 * many tasks in its group have accepted against the step's DisposeScale, closes the rest and
 * creates new task groups for the next steps. Back finds a target step and creates new tasks for
 * the people who last accepted there. HandcraftTaskFactory loads rows into a cache of
 * HandcraftTask objects and links each task to its previous and next tasks. The StepTaskFactory
 * subclasses filter a person's tasks by step type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务：流程实例中交给一个人员处理的一个步骤。
    /// </summary>
    public abstract class Task : LinkedNode
    {
        protected Task(Guid Id) : base(Id) { }

        /// <summary>
        /// Raised around the save, submit and back actions, with this task as sender.
        /// </summary>
        public event EventHandler<RuntimeEventArgs> Backing, Backed, ForceBacking, ForceBacked, Saving, Saved, Submitting, Submited, CallBacking, CallBacked;

        /// <summary>
        /// 任务执行前触发的事件：站点启动时在此为每个任务注册标准的运行时事件处理
        /// </summary>
        public static event EventHandler<RuntimeEventArgs> Executing;

        internal Guid _FlowInstanceId;
        internal FlowInstance _FlowInstance;
        /// <summary>
        /// Loaded through FlowInstanceFactory on first access from _FlowInstanceId and cached in
        /// _FlowInstance after that.
        /// </summary>
        public FlowInstance FlowInstance
        {
            get
            {
                if (_FlowInstance == null)
                    _FlowInstance = FlowInstanceFactory.Instance().Load(_FlowInstanceId);
                return _FlowInstance;
            }
        }

        public Flow Flow { get { return this.FlowInstance.Flow; } }

        internal Guid _StepId;
        /// <summary>
        /// Not cached: every access loads the step again through the step builder.
        /// </summary>
        public Step Step { get { return StepBuilderFactory.Instance().Builder.Load(_StepId); } }

        /// <summary>
        /// Tasks that share this id form one group. Submit gives each selection unit a new id, and
        /// Back gives one new id to all the tasks it creates.
        /// </summary>
        internal Guid _GroupId;
        /// <summary>
        /// 同一步骤同时创建的任务组成的任务组
        /// </summary>
        public TaskGroup Group { get { return this.FlowInstance.LoadTaskGroup(_GroupId); } }

        /// <summary>
        /// 创建本任务的任务
        /// </summary>
        internal Guid? _PreviousId;

        public string Comment { get; set; }

        public string AppParameters { get; set; }

        private SimpleMemberInfo _ReceiveUser;
        public SimpleMemberInfo ReceiveUser
        {
            get { return _ReceiveUser; }
            // Marks the task dirty on every set, even with the same value, while the date and
            // status setters compare first.
            set { _ReceiveUser = value; this.SetDirty(); }
        }

        private SimpleMemberInfo _SendUser;
        public SimpleMemberInfo SendUser
        {
            get { return _SendUser; }
            set { _SendUser = value; this.SetDirty(); }
        }

        /// <summary>
        /// Defaults to construction time. LoadByEntity overwrites it with the stored value.
        /// </summary>
        private DateTime _ReceiveDatetime = DateTime.Now;
        public DateTime ReceiveDatetime
        {
            get { return _ReceiveDatetime; }
            set { if (_ReceiveDatetime != value) { _ReceiveDatetime = value; this.SetDirty(); } }
        }

        private DateTime? _CompleteDatetime;
        public DateTime? CompleteDatetime
        {
            get { return _CompleteDatetime; }
            set { if (_CompleteDatetime != value) { _CompleteDatetime = value; this.SetDirty(); } }
        }

        /// <summary>
        /// A set of flags that are combined with | and tested with &amp;. A new task starts as
        /// Receive only.
        /// </summary>
        private TaskStatus _Status = TaskStatus.Receive;
        public TaskStatus Status
        {
            get { return _Status; }
            set { if (_Status != value) { _Status = value; this.SetDirty(); } }
        }

        private void Raise(EventHandler<RuntimeEventArgs> Handler, RuntimeEventArgs e)
        {
            // Null when no handler is subscribed.
            if (Handler != null) Handler(this, e);
        }

        /// <summary>
        /// 按运行上下文处理任务：保存、提交到后续步骤或退回到上一步骤。
        /// 流程实例的第一个任务第一次执行时保存并启动流程实例。
        /// </summary>
        public void Execute(RuntimeContext Context)
        {
            RuntimeEventArgs e = new RuntimeEventArgs(Context);
            Raise(Executing, e);
            FlowInstance instance = this.FlowInstance;
            // Read once, before either Update call, and reused after them to decide whether
            // Started is raised.
            bool starting = instance.SerializStatus == SerializStatusType.NEW;
            // A task with no recipient or sender takes the current user for both.
            if (this.ReceiveUser == null) this.ReceiveUser = Context.CurrentUser;
            if (this.SendUser == null) this.SendUser = Context.CurrentUser;
            if (starting)
            {
                instance.Name = Context.Name;
                this.Name = Context.Name;
                // Only the first task executed on a new instance becomes its FirstTask. An
                // existing value is kept.
                if (instance.FirstTask == null) instance.FirstTask = this;
                // The instance is saved before the task, and RaiseStarted runs only after both are
                // saved.
                instance.Update();
            }
            this.Update();
            if (starting) instance.RaiseStarted(e);
            switch (Context.DisposeType)
            {
                case FlowInstanceDisposeType.Save:
                    Raise(Saving, e);
                    // Adds Save and keeps the other flags. Close later clears Receive and Save.
                    this.Status |= TaskStatus.Save;
                    this.Update();
                    Raise(Saved, e);
                    break;
                case FlowInstanceDisposeType.Submit:
                    Submit(Context, e);
                    break;
                case FlowInstanceDisposeType.Back:
                    Back(Context, e);
                    break;
            }
        }

        /// <summary>
        /// This task is closed before counting, so it counts toward accepted. Example: a group of 4
        /// with DisposeScale 50 gives 100 &gt;= 200 (false) on the first submit, so nothing further
        /// is created. The second submit gives 200 &gt;= 200 (true), so the remaining tasks are
        /// closed and the next steps get tasks.
        /// </summary>
        private void Submit(RuntimeContext Context, RuntimeEventArgs e)
        {
            Raise(Submitting, e);
            Close(TaskStatus.Accepted);
            List<Task> group = this.Group.Tasks.ToList();
            int accepted = group.Count(p => (p.Status & TaskStatus.Accepted) != 0);
            HandcraftStep step = this.Step as HandcraftStep;
            // Compares accepted/count with scale/100 in integers, without division. A step that is
            // not a HandcraftStep uses 100, so every task in the group must be accepted.
            if (accepted * 100 >= (step != null ? step.DisposeScale : 100) * group.Count)
            {
                //按处理比例关闭同组的其他任务，再为后续步骤的人员创建任务
                foreach (Task other in group.Where(p => (p.Status & TaskStatus.Completed) == 0))
                {
                    // TaskStatus.一人处理即可 is used when exactly one task was accepted; otherwise the
                    // other tasks get TaskStatus.多数人处理即可.
                    other.Close(accepted == 1 ? TaskStatus.一人处理即可 : TaskStatus.多数人处理即可);
                }
                // A non-empty selection from the context wins. Otherwise each next step that is a
                // HandcraftStep gives its own selection unit, and next steps of other types get no
                // tasks.
                IEnumerable<HandcraftSelectionUnit> units = Context.SelectionUnits != null && Context.SelectionUnits.Count > 0
                    ? Context.SelectionUnits.SelectMany(p => p.GetHandcraftUnits())
                    : this.Step.Nexts.Select(p => p.Next).OfType<HandcraftStep>().Select(p => p.GetSelectionUnit());
                // Materialised once, so the query is not run again while tasks are being created.
                foreach (HandcraftSelectionUnit unit in units.ToList())
                {
                    // Members of one unit share a new group, so that DisposeScale is applied among
                    // them when they submit.
                    Guid groupId = Guid.NewGuid();
                    foreach (SimpleMemberInfo member in unit.Members)
                    {
                        CreateNext(unit.Step, member, groupId, Context);
                    }
                }
            }
            FlowInstance instance = this.FlowInstance;
            // The instance counts as completed only when every one of its tasks carries Completed.
            bool completed = instance.Tasks.All(p => (p.Status & TaskStatus.Completed) != 0);
            if (completed)
            {
                instance.IsCompleted = true;
                instance._CompleteDatetime = DateTime.Now;
                instance.Update();
            }
            // Submited is raised after the instance has been saved and before its Completed event.
            Raise(Submited, e);
            if (completed) instance.RaiseCompleted(e);
        }

        private void Back(RuntimeContext Context, RuntimeEventArgs e)
        {
            //退回到选定的步骤、步骤设定的退回步骤或上一步骤最近处理过的人员
            HandcraftStep step = this.Step as HandcraftStep;
            // The back target is chosen in this order: the step selected in the context, then the
            // step's Backer (only for a HandcraftStep), then the first previous step.
            Step backStep = (Step)Context.SelectionBacker ?? (step != null ? step.Backer : null) ?? this.Step.Previoues.Select(p => (Step)p.Previous).FirstOrDefault();
            // The most recently completed accepted task on the target step. If none exists, the
            // method throws before any event is raised or any status is changed.
            Task last = backStep == null ? null : this.FlowInstance.Tasks.Where(p => p._StepId == backStep.Id && (p.Status & TaskStatus.Accepted) != 0).OrderByDescending(p => p.CompleteDatetime).FirstOrDefault();
            if (last == null)
                throw new InvalidOperationException("任务[" + this.Name + "]没有可以退回的步骤。");
            Raise(Backing, e);
            // This task gets Reject. Unfinished tasks in its group get only Completed, with no
            // extra flag.
            Close(TaskStatus.Reject);
            foreach (Task other in this.Group.Tasks.Where(p => (p.Status & TaskStatus.Completed) == 0).ToList())
            {
                other.Close(TaskStatus.None);
            }
            Guid groupId = Guid.NewGuid();
            // Each person who accepted in that earlier group gets a new task on the target step.
            // All these new tasks share one new group.
            foreach (Task handled in last.Group.Tasks.Where(p => (p.Status & TaskStatus.Accepted) != 0).ToList())
            {
                CreateNext(backStep, handled.ReceiveUser, groupId, Context);
            }
            Raise(Backed, e);
        }

        internal void Close(TaskStatus Flag)
        {
            // Example: Receive|Save closed with Accepted becomes Completed|Accepted.
            // Close(TaskStatus.None) only swaps Receive and Save for Completed.
            this.Status = (this.Status & ~(TaskStatus.Receive | TaskStatus.Save)) | TaskStatus.Completed | Flag;
            this.CompleteDatetime = DateTime.Now;
            this.Update();
        }

        /// <summary>
        /// The new task is linked both ways: its _PreviousId is this task, and it is added to this
        /// task's Nexts. It is saved before returning.
        /// </summary>
        private void CreateNext(Step Step, SimpleMemberInfo Member, Guid GroupId, RuntimeContext Context)
        {
            HandcraftTask next = this.FlowInstance.CreateTask(Step, HandcraftTaskFactory.Instance(), GroupId);
            next.ReceiveUser = Member;
            next.SendUser = Context.CurrentUser;
            next.Comment = Context.Comment;
            next._PreviousId = this.Id;
            this.Nexts.Add(next);
            next.Update();
        }

        protected override void OnAddNew() { Save(true); }

        protected override void OnModify() { Save(false); }

        /// <summary>
        /// 新增或修改任务
        /// </summary>
        private void Save(bool AddNew)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // AddNew builds a fresh entity with this id. Otherwise the stored row is loaded, and a
            // missing row makes the method return without writing anything.
            Basic_WfTask entity = AddNew ? new Basic_WfTask() { Id = this.Id } : dc.Basic_WfTask.FirstOrDefault(p => p.Id == this.Id);
            if (entity == null) return;
            entity.FlowInstanceId = _FlowInstanceId;
            entity.StepId = _StepId;
            entity.GroupId = _GroupId;
            entity.PreviousId = _PreviousId;
            entity.Name = this.Name;
            entity.Comment = this.Comment;
            entity.AppParameters = this.AppParameters;
            entity.ReceiveUser = this.ReceiveUser != null ? (Guid?)this.ReceiveUser.Id : null;
            entity.SendUser = this.SendUser != null ? (Guid?)this.SendUser.Id : null;
            entity.ReceiveDatetime = this.ReceiveDatetime;
            entity.CompleteDatetime = this.CompleteDatetime;
            entity.Status = (int)this.Status;
            // Only a new entity needs InsertOnSubmit. Changes to a loaded entity are tracked by
            // the context.
            if (AddNew) dc.Basic_WfTask.InsertOnSubmit(entity);
            dc.SubmitChanges();
        }

        protected override void OnRemove()
        {
            // The task is dropped from the factory cache before its row is deleted. The cast gives
            // null for a task that is not a HandcraftTask.
            HandcraftTaskFactory.Instance().Items.Remove(this as HandcraftTask);
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            dc.Basic_WfTask.DeleteAllOnSubmit(dc.Basic_WfTask.Where(p => p.Id == this.Id));
            dc.SubmitChanges();
        }
    }

    /// <summary>
    /// 手工步骤的任务。
    /// </summary>
    public class HandcraftTask : Task
    {
        /// <summary>
        /// Internal, so outside code gets instances only through HandcraftTaskFactory.
        /// </summary>
        internal HandcraftTask(Guid Id) : base(Id) { }
    }

    /// <summary>
    /// 任务组：同一步骤同时创建的任务。
    /// </summary>
    public class TaskGroup
    {
        internal TaskGroup(Guid Id, FlowInstance FlowInstance)
        {
            this.Id = Id;
            this.FlowInstance = FlowInstance;
        }

        public Guid Id { get; private set; }

        public FlowInstance FlowInstance { get; private set; }

        public IEnumerable<Task> Tasks
        {
            // Computed on every access by filtering the instance's tasks on _GroupId. Nothing is
            // stored in the group.
            get { return this.FlowInstance.Tasks.Where(p => p._GroupId == this.Id); }
        }
    }

    public class HandcraftTaskFactory : NodeFactory<HandcraftTask>
    {
        private static HandcraftTaskFactory _Factory = null;

        private HandcraftTaskFactory() { }

        /// <summary>
        /// Created on the first call and reused after that.
        /// </summary>
        public static HandcraftTaskFactory Instance()
        {
            if (_Factory == null)
                _Factory = new HandcraftTaskFactory();
            return _Factory;
        }

        public override HandcraftTask Create()
        {
            // A new id, marked NEW and added to the cache, so GetTasks finds it before it is
            // saved.
            HandcraftTask item = new HandcraftTask(Guid.NewGuid());
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        /// <summary>
        /// 连同同一流程实例的其他任务一起加载，以便连接前后任务
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            Basic_WfTask entity = dc.Basic_WfTask.FirstOrDefault(p => p.Id == Id);
            if (entity != null)
                LoadAll(dc.Basic_WfTask.Where(p => p.FlowInstanceId == entity.FlowInstanceId && p.Id != Id).ToArray()).ToList();
            return entity;
        }

        protected override HandcraftTask LoadByEntity(object Entity)
        {
            Basic_WfTask entity = Entity as Basic_WfTask;
            if (entity == null) return null;
            HandcraftTask item = new HandcraftTask(entity.Id);
            item._FlowInstanceId = entity.FlowInstanceId;
            item._StepId = entity.StepId;
            item._GroupId = entity.GroupId;
            item._PreviousId = entity.PreviousId;
            item.Name = entity.Name;
            item.Comment = entity.Comment;
            item.AppParameters = entity.AppParameters;
            item.ReceiveUser = entity.ReceiveUser.HasValue ? new SimpleMemberInfo(entity.ReceiveUser.Value) : null;
            item.SendUser = entity.SendUser.HasValue ? new SimpleMemberInfo(entity.SendUser.Value) : null;
            item.ReceiveDatetime = entity.ReceiveDatetime;
            item.CompleteDatetime = entity.CompleteDatetime;
            item.Status = (TaskStatus)entity.Status;
            // Links are made in both directions so the load order does not matter: whichever of
            // the two tasks is loaded second connects them.
            HandcraftTask previous = item._PreviousId.HasValue ? this.FindByCache(item._PreviousId.Value) : null;
            if (previous != null)
                previous.Nexts.Add(item);
            foreach (HandcraftTask next in this.Items.Where(p => p._PreviousId == item.Id).ToList())
                item.Nexts.Add(next);
            return item;
        }

        private IEnumerable<HandcraftTask> LoadAll(IEnumerable<Basic_WfTask> Entities)
        {
            foreach (Basic_WfTask entity in Entities)
            {
                // The cache is checked first, so an id already loaded keeps its existing object.
                HandcraftTask item = this.FindByCache(entity.Id);
                if (item == null)
                {
                    item = this.LoadByEntity(entity);
                    // Marked as matching the database after the row's values have been copied in.
                    item.SerializStatus = SerializStatusType.SYNCED;
                    this.Items.Add(item);
                }
                // Lazy: nothing is loaded until the caller enumerates the result.
                yield return item;
            }
        }

        /// <summary>
        /// 流程实例的任务，包括尚未保存的任务
        /// </summary>
        internal IEnumerable<HandcraftTask> GetTasks(FlowInstance thisFlowInstance)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Fills the cache with the instance's stored rows, then returns the cached tasks of
            // the instance, which include tasks created but not yet saved.
            LoadAll(dc.Basic_WfTask.Where(p => p.FlowInstanceId == thisFlowInstance.Id).ToArray()).ToList();
            return this.Items.Where(p => p._FlowInstanceId == thisFlowInstance.Id);
        }

        /// <summary>
        /// 人员接收的任务
        /// </summary>
        public IEnumerable<HandcraftTask> GetTasks(SimpleMemberInfo User)
        {
            return GetTasks<HandcraftStep>(User);
        }

        /// <summary>
        /// 人员接收的、指定类型步骤的任务
        /// </summary>
        internal IEnumerable<HandcraftTask> GetTasks<T>(SimpleMemberInfo User) where T : Step
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Ids are queried first, then each task is loaded, and its step is loaded too for the
            // type test.
            return dc.Basic_WfTask.Where(p => p.ReceiveUser == User.Id).Select(p => p.Id).ToArray().Select(p => this.Load(p)).Where(p => p.Step is T).ToList();
        }

        /// <summary>
        /// 人员接收的、带有指定状态的任务
        /// </summary>
        public IEnumerable<HandcraftTask> GetTasks(SimpleMemberInfo User, TaskStatus Status)
        {
            // A task matches if it has any of the given flags. For example, Accepted|Reject
            // matches a task with either flag.
            return GetTasks(User).Where(p => (p.Status & Status) != 0);
        }
    }

    /// <summary>
    /// 按步骤类型取人员接收的任务：各类步骤的任务同存于任务表。
    /// </summary>
    public abstract class StepTaskFactory<T> where T : Step
    {
        public IEnumerable<HandcraftTask> GetTasks(SimpleMemberInfo User)
        {
            // All step types keep their tasks in the same table as HandcraftTask, so this only
            // narrows by step type.
            return HandcraftTaskFactory.Instance().GetTasks<T>(User);
        }

        public IEnumerable<HandcraftTask> GetTasks(SimpleMemberInfo User, TaskStatus Status)
        {
            return GetTasks(User).Where(p => (p.Status & Status) != 0);
        }
    }

    /// <summary>
    /// 自动步骤的任务。
    /// </summary>
    public class AutoTaskFactory : StepTaskFactory<AutoStep>
    {
        private static AutoTaskFactory _Factory = null;

        private AutoTaskFactory() { }

        /// <summary>
        /// Created on the first call and reused after that.
        /// </summary>
        public static AutoTaskFactory Instance()
        {
            if (_Factory == null)
                _Factory = new AutoTaskFactory();
            return _Factory;
        }
    }

    /// <summary>
    /// 流程引用步骤的任务。
    /// </summary>
    public class FlowReferenceTaskFactory : StepTaskFactory<FlowReference>
    {
        private static FlowReferenceTaskFactory _Factory = null;

        private FlowReferenceTaskFactory() { }

        /// <summary>
        /// Created on the first call and reused after that.
        /// </summary>
        public static FlowReferenceTaskFactory Instance()
        {
            if (_Factory == null)
                _Factory = new FlowReferenceTaskFactory();
            return _Factory;
        }
    }
}
