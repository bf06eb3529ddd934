/*
 * Models one run of a flow as a Node stored in Basic_WfFlowInstance. The flow and first task are
 * kept as IDs and loaded lazily through their factories. Tasks are created in memory with the
 * instance, step, group and step parameters filled in, and are listed by reading them back from
 * the task factory ordered by receive time. Removing an instance drops its tasks and itself from
 * the factory caches and deletes the task rows and the instance row in one submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 流程实例：一份表单在流程中的一次流转。第一次执行任务时保存并启动。
    /// </summary>
    public class FlowInstance : Node
    {
        internal FlowInstance(Guid Id) : base(Id) { }

        /// <summary>
        /// 流程实例启动后触发的事件
        /// </summary>
        public event EventHandler<RuntimeEventArgs> Started;
        /// <summary>
        /// 流程实例完成后触发的事件
        /// </summary>
        public event EventHandler<RuntimeEventArgs> Completed;

        internal Guid _FlowId;
        internal Flow _Flow;
        public Flow Flow
        {
            get
            {
                // Loaded on first access from _FlowId; if the load returns null, every later
                // access tries again.
                if (_Flow == null)
                    _Flow = FlowFactory.Instance().Load(_FlowId);
                return _Flow;
            }
        }

        internal Guid? _FirstTaskId;
        private Task _FirstTask;
        public Task FirstTask
        {
            get
            {
                // Loaded only when an ID is known and nothing is cached yet. The setter keeps the
                // object and the ID in step, and assigning null clears both.
                if (_FirstTask == null && _FirstTaskId.HasValue)
                    _FirstTask = HandcraftTaskFactory.Instance().Load(_FirstTaskId.Value);
                return _FirstTask;
            }
            set
            {
                if (_FirstTask != value)
                {
                    _FirstTask = value;
                    _FirstTaskId = value != null ? (Guid?)value.Id : null;
                    this.SetDirty();
                }
            }
        }

        private bool _IsCompleted;
        /// <summary>
        /// 流程实例是否已完成
        /// </summary>
        public bool IsCompleted
        {
            get { return _IsCompleted; }
            // Internal setter, so only workflow code can mark completion; a change marks the
            // instance dirty.
            internal set { if (_IsCompleted != value) { _IsCompleted = value; this.SetDirty(); } }
        }

        /// <summary>
        /// Defaults to the time the object is constructed, not the time of the first save;
        /// LoadByEntity replaces it with the stored value.
        /// </summary>
        internal DateTime _CreateDatetime = DateTime.Now;
        internal DateTime? _CompleteDatetime;

        /// <summary>
        /// 流程实例的所有任务
        /// </summary>
        public IEnumerable<Task> Tasks
        {
            // Queried again on every read and sorted by ReceiveDatetime, so the first element is
            // the earliest received task.
            get { return HandcraftTaskFactory.Instance().GetTasks(this).OrderBy(p => p.ReceiveDatetime).ToList(); }
        }

        public TaskGroup LoadTaskGroup(Guid Id)
        {
            // Returns a new TaskGroup object on every call.
            return new TaskGroup(Id, this);
        }

        /// <summary>
        /// 为指定的步骤创建任务，任务在执行时保存
        /// </summary>
        public Task CreateTask(HandcraftStep Step, HandcraftTaskFactory Factory)
        {
            // Each call passes a new group ID, so every task created through the public overloads
            // gets a group ID of its own.
            return CreateTask(Step, Factory, Guid.NewGuid());
        }

        public Task CreateTask(Step Step)
        {
            return CreateTask(Step, HandcraftTaskFactory.Instance(), Guid.NewGuid());
        }

        internal HandcraftTask CreateTask(Step Step, HandcraftTaskFactory Factory, Guid GroupId)
        {
            HandcraftTask task = Factory.Create();
            task._FlowInstance = this;
            task._FlowInstanceId = this.Id;
            task._StepId = Step.Id;
            task._GroupId = GroupId;
            task.Name = this.Name;
            // Only a HandcraftStep supplies AppParameters; for any other step type they are null.
            task.AppParameters = Step is HandcraftStep ? ((HandcraftStep)Step).AppParameters : null;
            return task;
        }

        internal void RaiseStarted(RuntimeEventArgs e)
        {
            // When nothing is subscribed, raising the event does nothing.
            if (Started != null) Started(this, e);
        }

        internal void RaiseCompleted(RuntimeEventArgs e)
        {
            if (Completed != null) Completed(this, e);
        }

        protected override void OnAddNew() { Save(true); }

        protected override void OnModify() { Save(false); }

        /// <summary>
        /// 新增或修改流程实例
        /// </summary>
        private void Save(bool AddNew)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // A new instance gets a fresh entity carrying this Id; if an existing row is missing,
            // the method returns without writing.
            Basic_WfFlowInstance entity = AddNew ? new Basic_WfFlowInstance() { Id = this.Id } : dc.Basic_WfFlowInstance.FirstOrDefault(p => p.Id == this.Id);
            if (entity == null) return;
            entity.FlowId = _FlowId;
            entity.Name = this.Name;
            entity.FirstTaskId = _FirstTaskId;
            entity.IsCompleted = this.IsCompleted;
            entity.CreateDatetime = _CreateDatetime;
            entity.CompleteDatetime = _CompleteDatetime;
            if (AddNew) dc.Basic_WfFlowInstance.InsertOnSubmit(entity);
            dc.SubmitChanges();
        }

        protected override void OnRemove()
        {
            // Tasks are read from the factory before any row is deleted, and each one is cast to
            // HandcraftTask to be dropped from the cache.
            foreach (Task task in this.Tasks)
            {
                HandcraftTaskFactory.Instance().Items.Remove((HandcraftTask)task);
            }
            FlowInstanceFactory.Instance().Items.Remove(this);
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Task rows and the instance row are deleted in the same SubmitChanges call.
            dc.Basic_WfTask.DeleteAllOnSubmit(dc.Basic_WfTask.Where(p => p.FlowInstanceId == this.Id));
            dc.Basic_WfFlowInstance.DeleteAllOnSubmit(dc.Basic_WfFlowInstance.Where(p => p.Id == this.Id));
            dc.SubmitChanges();
        }
    }

    public class FlowInstanceFactory : NodeFactory<FlowInstance>
    {
        private static FlowInstanceFactory _Factory = null;

        private FlowInstanceFactory() { }

        public static FlowInstanceFactory Instance()
        {
            if (_Factory == null)
                _Factory = new FlowInstanceFactory();
            return _Factory;
        }

        public override FlowInstance Create()
        {
            FlowInstance item = new FlowInstance(Guid.NewGuid());
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        internal FlowInstance Create(Flow Flow, Guid Id)
        {
            // Uses the caller's ID and sets both the flow object and its ID, so reading Flow later
            // needs no load.
            FlowInstance item = new FlowInstance(Id);
            item._Flow = Flow;
            item._FlowId = Flow.Id;
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        protected override object GetEntity(Guid Id)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            return dc.Basic_WfFlowInstance.FirstOrDefault(p => p.Id == Id);
        }

        protected override FlowInstance LoadByEntity(object Entity)
        {
            Basic_WfFlowInstance entity = Entity as Basic_WfFlowInstance;
            if (entity == null) return null;
            FlowInstance item = new FlowInstance(entity.Id);
            // The flow itself is not loaded here; it is fetched from _FlowId the first time Flow
            // is read.
            item._FlowId = entity.FlowId;
            item.Name = entity.Name;
            item._FirstTaskId = entity.FirstTaskId;
            item.IsCompleted = entity.IsCompleted;
            item._CreateDatetime = entity.CreateDatetime;
            item._CompleteDatetime = entity.CompleteDatetime;
            return item;
        }

        /// <summary>
        /// 流程中已保存的实例
        /// </summary>
        public IEnumerable<FlowInstance> GetFlowInstances(Flow thisFlow)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // ToArray runs the query once before the loop. An instance already in the cache is
            // reused, so each ID maps to one object, and any loaded here is marked SYNCED and
            // cached. As an iterator, the method does nothing until its result is enumerated.
            foreach (Basic_WfFlowInstance entity in dc.Basic_WfFlowInstance.Where(p => p.FlowId == thisFlow.Id).OrderBy(p => p.CreateDatetime).ToArray())
            {
                FlowInstance item = this.FindByCache(entity.Id);
                if (item == null)
                {
                    item = this.LoadByEntity(entity);
                    item.SerializStatus = SerializStatusType.SYNCED;
                    this.Items.Add(item);
                }
                yield return item;
            }
        }
    }
}
