/*
 * Models a workflow flow as a Node with change tracking: each property setter calls SetDirty only
 * when the value changes, and the OnAddNew, OnModify and OnRemove overrides write or delete the
 * Basic_WfFlow row. Manager and owner IDs are stored as one semicolon-joined string and split back
 * when FlowFactory loads a flow. Saving renumbers and updates every step in list order; removal
 * first removes and updates each saved instance and each step, then drops the flow from the
 * factory cache and deletes its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 流程：按顺序排列的步骤，以及由它创建的流程实例。
    /// </summary>
    public class Flow : Node
    {
        internal Flow(Guid Id) : base(Id) { }

        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            // Assigning the value it already holds leaves the dirty state untouched; the other
            // setters follow the same rule.
            set { if (_Comment != value) { _Comment = value; this.SetDirty(); } }
        }

        private int _CanInstanceCount;
        /// <summary>
        /// 还可以创建的实例数
        /// </summary>
        public int CanInstanceCount
        {
            get { return _CanInstanceCount; }
            set { if (_CanInstanceCount != value) { _CanInstanceCount = value; this.SetDirty(); } }
        }

        private CompleteDeletedType _CompleteDeleted;
        public CompleteDeletedType CompleteDeleted
        {
            get { return _CompleteDeleted; }
            set { if (_CompleteDeleted != value) { _CompleteDeleted = value; this.SetDirty(); } }
        }

        private FlowStatusType _Status;
        public FlowStatusType Status
        {
            get { return _Status; }
            set { if (_Status != value) { _Status = value; this.SetDirty(); } }
        }

        private Step _FirstStep;
        public Step FirstStep
        {
            get { return _FirstStep; }
            set { if (_FirstStep != value) { _FirstStep = value; this.SetDirty(); } }
        }

        /// <summary>
        /// Internal so FlowFactory.LoadByEntity can fill it; Managers returns this same list, and
        /// edits made through it do not call SetDirty.
        /// </summary>
        internal List<SimpleMemberInfo> _Managers = new List<SimpleMemberInfo>();
        /// <summary>
        /// 流程的管理者
        /// </summary>
        public IList<SimpleMemberInfo> Managers { get { return _Managers; } }

        internal List<SimpleMemberInfo> _Owners = new List<SimpleMemberInfo>();
        /// <summary>
        /// 流程的所有者
        /// </summary>
        public IList<SimpleMemberInfo> Owners { get { return _Owners; } }

        /// <summary>
        /// Exposed only as IEnumerable, so steps are added from outside through CreateStep; a
        /// step's position in this list becomes its Sequence on save.
        /// </summary>
        internal List<Step> _Steps = new List<Step>();
        /// <summary>
        /// 按顺序排列的步骤
        /// </summary>
        public IEnumerable<Step> Steps { get { return _Steps; } }

        /// <summary>
        /// 流程中已保存的实例
        /// </summary>
        public IList<FlowInstance> Instances
        {
            // Builds a new list from the factory on every read, so adding to the returned list
            // does not attach an instance to the flow.
            get { return FlowInstanceFactory.Instance().GetFlowInstances(this).ToList(); }
        }

        /// <summary>
        /// 在流程的末尾创建一个步骤
        /// </summary>
        public Step CreateStep(HandcraftStepFactory Factory)
        {
            // The new step goes to the end of the list, so with three existing steps it gets
            // Sequence 3 at the next save.
            HandcraftStep step = Factory.Create();
            step.Flow = this;
            _Steps.Add(step);
            this.SetDirty();
            return step;
        }

        public FlowInstance CreateInstance(Guid Id)
        {
            return FlowInstanceFactory.Instance().Create(this, Id);
        }

        public FlowInstance CreateInstance(string Id)
        {
            // new Guid(string) throws FormatException for text that is not a GUID and
            // ArgumentNullException for null.
            return CreateInstance(new Guid(Id));
        }

        public FlowInstance LoadInstance(string Id)
        {
            return FlowInstanceFactory.Instance().Load(Id);
        }

        internal static string JoinIds(IEnumerable<Guid> Ids)
        {
            // Two IDs a and b give "a;b"; an empty sequence gives an empty string.
            return string.Join(";", Ids.Select(p => p.ToString()).ToArray());
        }

        internal static IEnumerable<Guid> SplitIds(string Ids)
        {
            // Null is treated as empty, and RemoveEmptyEntries drops blank pieces, so "" yields no
            // IDs and "a;;b" yields two. Select is deferred, so a piece that is not a GUID throws
            // FormatException only when the result is enumerated.
            return (Ids ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => new Guid(p));
        }

        protected override void OnAddNew() { Save(true); }

        protected override void OnModify() { Save(false); }

        /// <summary>
        /// 新增或修改流程，再保存其步骤
        /// </summary>
        private void Save(bool AddNew)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // A new flow gets a fresh entity carrying this Id; otherwise the stored row is
            // fetched, and if it no longer exists the method returns without writing the flow or
            // any step.
            Basic_WfFlow entity = AddNew ? new Basic_WfFlow() { Id = this.Id } : dc.Basic_WfFlow.FirstOrDefault(p => p.Id == this.Id);
            if (entity == null) return;
            entity.Name = this.Name;
            entity.Comment = this.Comment;
            entity.Status = (int)this.Status;
            entity.CompleteDeleted = (int)this.CompleteDeleted;
            entity.CanInstanceCount = this.CanInstanceCount;
            entity.FirstStepId = this.FirstStep != null ? (Guid?)this.FirstStep.Id : null;
            entity.Managers = JoinIds(this.Managers.Select(p => p.Id));
            entity.Owners = JoinIds(this.Owners.Select(p => p.Id));
            if (AddNew) dc.Basic_WfFlow.InsertOnSubmit(entity);
            // The flow row is committed before any step is written.
            dc.SubmitChanges();
            for (int i = 0; i < _Steps.Count; i++)
            {
                // Each step is renumbered from its list index and marked dirty before Update, so
                // after every save the stored sequence matches the list order.
                _Steps[i].Sequence = i;
                _Steps[i].SetDirty();
                _Steps[i].Update();
            }
        }

        protected override void OnRemove()
        {
            // Instances are removed before the steps and before the flow row; Instances reads from
            // the database, so only instances already saved are covered.
            foreach (FlowInstance instance in this.Instances)
            {
                instance.Remove();
                instance.Update();
            }
            foreach (Step step in _Steps)
            {
                step.Remove();
                step.Update();
            }
            FlowFactory.Instance().Items.Remove(this);
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Deletes every row with this Id, or none if the flow was never saved.
            dc.Basic_WfFlow.DeleteAllOnSubmit(dc.Basic_WfFlow.Where(p => p.Id == this.Id));
            dc.SubmitChanges();
        }
    }

    public class FlowFactory : NodeFactory<Flow>
    {
        private static FlowFactory _Factory = null;

        private FlowFactory() { }

        public static FlowFactory Instance()
        {
            if (_Factory == null)
                _Factory = new FlowFactory();
            return _Factory;
        }

        public override Flow Create()
        {
            Flow item = new Flow(Guid.NewGuid());
            // Comment starts empty rather than null; the new flow is added to the factory's Items
            // before any save.
            item.Comment = string.Empty;
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        protected override object GetEntity(Guid Id)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Returns null when no row matches, and LoadByEntity then returns null as well.
            return dc.Basic_WfFlow.FirstOrDefault(p => p.Id == Id);
        }

        protected override Flow LoadByEntity(object Entity)
        {
            Basic_WfFlow entity = Entity as Basic_WfFlow;
            if (entity == null) return null;
            Flow item = new Flow(entity.Id);
            item.Name = entity.Name;
            item.Comment = entity.Comment;
            item.Status = (FlowStatusType)entity.Status;
            item.CompleteDeleted = (CompleteDeletedType)entity.CompleteDeleted;
            item.CanInstanceCount = entity.CanInstanceCount;
            item._Managers.AddRange(Flow.SplitIds(entity.Managers).Select(p => new SimpleMemberInfo(p)));
            item._Owners.AddRange(Flow.SplitIds(entity.Owners).Select(p => new SimpleMemberInfo(p)));
            item._Steps.AddRange(StepBuilderFactory.Instance().Builder.GetSteps(entity.Id));
            foreach (Step step in item._Steps)
            {
                // Each loaded step is linked to this flow through the backing field rather than
                // the Flow property.
                step._Flow = item;
            }
            // FirstStep is matched among the loaded steps by ID; a null or unmatched FirstStepId
            // leaves it null.
            item.FirstStep = item._Steps.FirstOrDefault(p => p.Id == entity.FirstStepId);
            return item;
        }
    }
}
