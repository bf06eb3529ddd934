/*
 * Stores workflow steps one row per step: shared fields go in columns, and type-specific options
 * are serialized as attributes of a settings XML element. StepBuilder is the cache that reads rows
 * back and picks AutoStep, FlowReference or HandcraftStep from the stored type name. Whenever it
 * loads one step, it also loads the other steps of the same flow so the saved id lists can link
 * Nexts in both directions. HandcraftStepFactory creates new hand steps and registers each in both
 * caches. Saving and removal run through the Node hooks OnAddNew, OnModify and OnRemove, each with
 * a fresh data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 流程的步骤。步骤随流程保存（Flow.Update）。
    /// </summary>
    public abstract class Step : LinkedNode
    {
        protected Step(Guid Id) : base(Id) { }

        /// <summary>
        /// Only _FlowId is saved. _Flow is filled from it on first read, so a step built from a row
        /// knows just the id until Flow is read.
        /// </summary>
        internal Guid _FlowId;
        internal Flow _Flow;
        public Flow Flow
        {
            get
            {
                if (_Flow == null && _FlowId != Guid.Empty)
                    _Flow = FlowFactory.Instance().Load(_FlowId);
                return _Flow;
            }
            // Setting Flow keeps the id in step with the object, and null clears both, so Save
            // then writes Guid.Empty as FlowId.
            internal set { _Flow = value; _FlowId = value != null ? value.Id : Guid.Empty; }
        }

        public string Comment { get; set; }

        /// <summary>
        /// Gives the step's position within its flow. GetSteps sorts by it and Save stores it, but
        /// only code in this assembly can set it.
        /// </summary>
        internal int Sequence { get; set; }

        /// <summary>
        /// 退回前、退回后、提交前、提交后调用的地址（多个地址用分号连接）
        /// </summary>
        public string OnBackBeforeEvent { get; set; }
        public string OnBackAfterEvent { get; set; }
        public string OnSubmitBeforeEvent { get; set; }
        public string OnSubmitAfterEvent { get; set; }

        /// <summary>
        /// 保存的后续步骤，加载后连接为 Nexts
        /// </summary>
        internal Guid[] _NextIds = new Guid[0];

        /// <summary>
        /// 写入步骤的设置
        /// </summary>
        internal virtual void WriteSettings(XElement Settings)
        {
            // SetAttributeValue removes an attribute whose value is null. ReadSettings then reads
            // the missing attribute as null, so null event addresses survive a save and load.
            Settings.SetAttributeValue("onbackbeforeevent", OnBackBeforeEvent);
            Settings.SetAttributeValue("onbackafterevent", OnBackAfterEvent);
            Settings.SetAttributeValue("onsubmitbeforeevent", OnSubmitBeforeEvent);
            Settings.SetAttributeValue("onsubmitafterevent", OnSubmitAfterEvent);
        }

        /// <summary>
        /// 读出步骤的设置
        /// </summary>
        internal virtual void ReadSettings(XElement Settings)
        {
            OnBackBeforeEvent = (string)Settings.Attribute("onbackbeforeevent");
            OnBackAfterEvent = (string)Settings.Attribute("onbackafterevent");
            OnSubmitBeforeEvent = (string)Settings.Attribute("onsubmitbeforeevent");
            OnSubmitAfterEvent = (string)Settings.Attribute("onsubmitafterevent");
        }

        /// <summary>
        /// Converts a settings attribute to T. A missing attribute gives default(T): null for
        /// strings, 0 for int, and the zero value for enums. Enums, written by SetAttributeValue as
        /// their names, are parsed with Enum.Parse, and other types go through Convert.ChangeType.
        /// For example, disposescale="100" read as int gives 100.
        /// </summary>
        internal static T GetSetting<T>(XElement Settings, string Name)
        {
            XAttribute attribute = Settings.Attribute(Name);
            if (attribute == null) return default(T);
            // Text that does not parse makes Enum.Parse or Convert.ChangeType throw, which stops
            // the whole ReadSettings.
            return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), attribute.Value) : (T)Convert.ChangeType(attribute.Value, typeof(T));
        }

        /// <summary>
        /// OnAddNew and OnModify share Save. The only difference is whether a new row is built or
        /// the existing row is fetched.
        /// </summary>
        protected override void OnAddNew() { Save(true); }

        protected override void OnModify() { Save(false); }

        /// <summary>
        /// 新增或修改步骤及其设置
        /// </summary>
        private void Save(bool AddNew)
        {
            // Each save uses a new data context, so SubmitChanges writes only this step's row.
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            Basic_WfStep entity = AddNew ? new Basic_WfStep() { Id = this.Id } : dc.Basic_WfStep.FirstOrDefault(p => p.Id == this.Id);
            // When modifying, a step whose row is missing is left unsaved and no error is raised.
            if (entity == null) return;
            XElement settings = new XElement("settings");
            WriteSettings(settings);
            // _FlowId is used directly, so saving does not trigger loading the flow.
            entity.FlowId = _FlowId;
            // LoadByEntity compares this full type name when it rebuilds the step. Any type other
            // than AutoStep or FlowReference comes back as HandcraftStep.
            entity.StepType = this.GetType().FullName;
            entity.Name = this.Name;
            entity.Comment = this.Comment;
            entity.Sequence = this.Sequence;
            // Next step ids are joined into one string by Flow.JoinIds, and LoadByEntity splits
            // that string back into _NextIds with Flow.SplitIds.
            entity.Nexts = Flow.JoinIds(this.Nexts.Select(p => p.Next.Id));
            entity.Settings = settings.ToString();
            if (AddNew) dc.Basic_WfStep.InsertOnSubmit(entity);
            dc.SubmitChanges();
        }

        protected override void OnRemove()
        {
            // The step leaves the StepBuilder cache and the HandcraftStepFactory cache before its
            // row is deleted. For step types other than HandcraftStep, the as-cast passes null.
            StepBuilderFactory.Instance().Builder.Items.Remove(this);
            HandcraftStepFactory.Instance().Items.Remove(this as HandcraftStep);
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // DeleteAllOnSubmit matches rows by Id, so removing a step that was never saved
            // deletes nothing.
            dc.Basic_WfStep.DeleteAllOnSubmit(dc.Basic_WfStep.Where(p => p.Id == this.Id));
            dc.SubmitChanges();
        }
    }

    /// <summary>
    /// 手工步骤：由选定的人员处理。
    /// </summary>
    public class HandcraftStep : Step
    {
        /// <summary>
        /// Instances come from HandcraftStepFactory.Create or StepBuilder.LoadByEntity.
        /// </summary>
        internal HandcraftStep(Guid Id) : base(Id) { }

        public string App { get; set; }
        public string AppParameters { get; set; }
        public string ArchiveParameters { get; set; }
        public string SelectionParameters { get; set; }
        public ArchiveType Archive { get; set; }
        public AwayType Away { get; set; }
        public BackDisposeType BackDispose { get; set; }
        /// <summary>
        /// 退回到的步骤，为空时退回到上一步骤
        /// </summary>
        private Guid _BackerId;
        private Step _Backer;
        /// <summary>
        /// Uses the same pattern as Flow: after ReadSettings only _BackerId is known, and the step
        /// object is loaded through StepBuilder on the first read.
        /// </summary>
        public Step Backer
        {
            get
            {
                if (_Backer == null && _BackerId != Guid.Empty)
                    _Backer = StepBuilderFactory.Instance().Builder.Load(_BackerId);
                return _Backer;
            }
            set { _Backer = value; _BackerId = value != null ? value.Id : Guid.Empty; }
        }
        public BackPolicyType BackPolicy { get; set; }
        public DisposePolicyType DisposePolicy { get; set; }
        /// <summary>
        /// 同组任务中须处理完成的百分比
        /// </summary>
        public int DisposeScale { get; set; }
        /// <summary>
        /// DisposeTimeSpan is also passed into the selection unit made by GetSelectionUnit.
        /// </summary>
        public int DisposeTimeSpan { get; set; }
        public int ExpandDisposeTimeSpan { get; set; }
        public HistoryType History { get; set; }
        public OvertimeWarningType OvertimeWarning { get; set; }
        public RuntimeSelectionType RuntimeSelectionType { get; set; }
        public SignType Sign { get; set; }
        public TransactorType Transactor { get; set; }
        public int Worktime { get; set; }

        /// <summary>
        /// Holds the handlers that WriteSettings saves and ReadSettings appends to. Handlers
        /// exposes this same list.
        /// </summary>
        internal List<SimpleMemberInfo> _Handlers = new List<SimpleMemberInfo>();
        /// <summary>
        /// 步骤的处理人
        /// </summary>
        public IList<SimpleMemberInfo> Handlers { get { return _Handlers; } }

        internal override void WriteSettings(XElement Settings)
        {
            base.WriteSettings(Settings);
            Settings.SetAttributeValue("app", App);
            Settings.SetAttributeValue("appparameters", AppParameters);
            Settings.SetAttributeValue("archiveparameters", ArchiveParameters);
            Settings.SetAttributeValue("selectionparameters", SelectionParameters);
            // Enum settings are written as their member names, which GetSetting parses back.
            Settings.SetAttributeValue("archive", Archive);
            Settings.SetAttributeValue("away", Away);
            Settings.SetAttributeValue("backdispose", BackDispose);
            // Backer is stored as its id text, or removed when null. Reading the Backer property
            // here may load that step.
            Settings.SetAttributeValue("backer", Backer != null ? Backer.Id.ToString() : null);
            Settings.SetAttributeValue("backpolicy", BackPolicy);
            Settings.SetAttributeValue("disposepolicy", DisposePolicy);
            Settings.SetAttributeValue("disposescale", DisposeScale);
            Settings.SetAttributeValue("disposetimespan", DisposeTimeSpan);
            Settings.SetAttributeValue("expanddisposetimespan", ExpandDisposeTimeSpan);
            Settings.SetAttributeValue("history", History);
            Settings.SetAttributeValue("overtimewarning", OvertimeWarning);
            Settings.SetAttributeValue("runtimeselectiontype", RuntimeSelectionType);
            Settings.SetAttributeValue("sign", Sign);
            Settings.SetAttributeValue("transactor", Transactor);
            Settings.SetAttributeValue("worktime", Worktime);
            // Only the handler ids are saved, joined into one attribute, so no other
            // SimpleMemberInfo data is kept.
            Settings.SetAttributeValue("handlers", Flow.JoinIds(Handlers.Select(p => p.Id)));
        }

        internal override void ReadSettings(XElement Settings)
        {
            base.ReadSettings(Settings);
            App = GetSetting<string>(Settings, "app");
            AppParameters = GetSetting<string>(Settings, "appparameters");
            ArchiveParameters = GetSetting<string>(Settings, "archiveparameters");
            SelectionParameters = GetSetting<string>(Settings, "selectionparameters");
            Archive = GetSetting<ArchiveType>(Settings, "archive");
            Away = GetSetting<AwayType>(Settings, "away");
            BackDispose = GetSetting<BackDisposeType>(Settings, "backdispose");
            string backer = GetSetting<string>(Settings, "backer");
            // _Backer is cleared so an object resolved earlier does not outlive the id just read.
            // The step is reloaded from _BackerId when needed.
            _Backer = null;
            // new Guid throws if the stored backer text is not a valid Guid.
            _BackerId = backer != null ? new Guid(backer) : Guid.Empty;
            BackPolicy = GetSetting<BackPolicyType>(Settings, "backpolicy");
            DisposePolicy = GetSetting<DisposePolicyType>(Settings, "disposepolicy");
            DisposeScale = GetSetting<int>(Settings, "disposescale");
            DisposeTimeSpan = GetSetting<int>(Settings, "disposetimespan");
            ExpandDisposeTimeSpan = GetSetting<int>(Settings, "expanddisposetimespan");
            History = GetSetting<HistoryType>(Settings, "history");
            OvertimeWarning = GetSetting<OvertimeWarningType>(Settings, "overtimewarning");
            RuntimeSelectionType = GetSetting<RuntimeSelectionType>(Settings, "runtimeselectiontype");
            Sign = GetSetting<SignType>(Settings, "sign");
            Transactor = GetSetting<TransactorType>(Settings, "transactor");
            Worktime = GetSetting<int>(Settings, "worktime");
            // AddRange appends rather than replaces. A step just built by LoadByEntity starts with
            // an empty list, so it ends up with exactly the saved handlers.
            _Handlers.AddRange(Flow.SplitIds(GetSetting<string>(Settings, "handlers")).Select(p => new SimpleMemberInfo(p)));
        }

        /// <summary>
        /// 步骤的选择单元：未选定后续步骤时为步骤的处理人创建任务
        /// </summary>
        internal HandcraftSelectionUnit GetSelectionUnit()
        {
            // The unit takes this step, its DisposeTimeSpan and its Handlers as they are at the
            // time of the call.
            return new HandcraftSelectionUnit() { Step = this, DisposeTimeSpan = this.DisposeTimeSpan, Members = this.Handlers };
        }

        /// <summary>
        /// 动态处理人类型的步骤在任务和人员下的处理人：步骤的选择单元所定的人员
        /// </summary>
        public IEnumerable<SimpleMemberInfo> GetDisposeUsers(Task thisTask, SimpleMemberInfo thisUser, object Parameter)
        {
            // All three arguments are ignored, so every task and user gets the step's own
            // handlers.
            return GetSelectionUnit().Members;
        }
    }

    /// <summary>
    /// 自动步骤。
    /// </summary>
    public class AutoStep : Step
    {
        internal AutoStep(Guid Id) : base(Id) { }
    }

    /// <summary>
    /// 引用另一流程的步骤。
    /// </summary>
    public class FlowReference : Step
    {
        internal FlowReference(Guid Id) : base(Id) { }
    }

    /// <summary>
    /// 读取各类步骤：按保存的步骤类型创建步骤对象。
    /// </summary>
    public class StepBuilder : NodeFactory<Step>
    {
        /// <summary>
        /// The instance in use is reached through StepBuilderFactory.Instance().Builder.
        /// </summary>
        internal StepBuilder() { }

        public override Step Create()
        {
            // Creating through the builder gives a HandcraftStep, and HandcraftStepFactory.Create
            // also adds it to this builder's cache.
            return HandcraftStepFactory.Instance().Create();
        }

        /// <summary>
        /// 连同同一流程的其他步骤一起加载，以便连接前后步骤
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            Basic_WfStep entity = dc.Basic_WfStep.FirstOrDefault(p => p.Id == Id);
            if (entity != null)
                LoadAll(dc.Basic_WfStep.Where(p => p.FlowId == entity.FlowId && p.Id != Id).ToArray());
            return entity;
        }

        protected override Step LoadByEntity(object Entity)
        {
            Basic_WfStep entity = Entity as Basic_WfStep;
            // A missing row gives null instead of a step.
            if (entity == null) return null;
            Step item;
            // The saved full type name picks the class. Any other name, including a null one,
            // gives HandcraftStep.
            if (entity.StepType == typeof(AutoStep).FullName)
                item = new AutoStep(entity.Id);
            else if (entity.StepType == typeof(FlowReference).FullName)
                item = new FlowReference(entity.Id);
            else
                item = new HandcraftStep(entity.Id);
            item._FlowId = entity.FlowId;
            item.Name = entity.Name;
            item.Comment = entity.Comment;
            item.Sequence = entity.Sequence;
            item._NextIds = Flow.SplitIds(entity.Nexts).ToArray();
            // Settings must contain XML text, because XElement.Parse throws on null or malformed
            // input.
            item.ReadSettings(XElement.Parse(entity.Settings));
            // Links are made both ways against cached steps: cached steps whose _NextIds contain
            // this id gain it in their Nexts, and cached steps listed in this step's _NextIds join
            // its Nexts. For example, if cached A lists B, and B loads listing a cached C, then
            // A.Nexts gains B and B.Nexts gains C.
            foreach (Step previous in this.Items.Where(p => p._NextIds.Contains(item.Id)).ToList())
                previous.Nexts.Add(item);
            foreach (Step next in this.Items.Where(p => item._NextIds.Contains(p.Id)).ToList())
                item.Nexts.Add(next);
            return item;
        }

        /// <summary>
        /// Builds only steps that are not already cached, so each step is built once. Each new step
        /// joins Items right after it is built, so later steps in the same batch can link to it.
        /// </summary>
        private void LoadAll(IEnumerable<Basic_WfStep> Entities)
        {
            foreach (Basic_WfStep entity in Entities)
            {
                if (this.FindByCache(entity.Id) == null)
                {
                    Step item = this.LoadByEntity(entity);
                    this.Items.Add(item);
                    // SYNCED, which has the same value as Serialized and Created, marks the step
                    // as matching its row.
                    item.SerializStatus = SerializStatusType.SYNCED;
                }
            }
        }

        /// <summary>
        /// 流程按顺序排列的步骤
        /// </summary>
        internal IEnumerable<Step> GetSteps(Guid FlowId)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Every uncached step of the flow is loaded first, and the answer then comes from the
            // cache.
            LoadAll(dc.Basic_WfStep.Where(p => p.FlowId == FlowId).ToArray());
            // Because the answer comes from the cache, unsaved cached steps with this _FlowId are
            // included too. The result is a list ordered by Sequence.
            return this.Items.Where(p => p._FlowId == FlowId).OrderBy(p => p.Sequence).ToList();
        }
    }

    /// <summary>
    /// Instance builds the holder on the first call and returns the same one afterwards, so every
    /// caller shares one StepBuilder cache.
    /// </summary>
    public class StepBuilderFactory
    {
        private static StepBuilderFactory _Factory = null;

        private StepBuilderFactory() { Builder = new StepBuilder(); }

        public static StepBuilderFactory Instance()
        {
            if (_Factory == null)
                _Factory = new StepBuilderFactory();
            return _Factory;
        }

        public StepBuilder Builder { get; private set; }
    }

    /// <summary>
    /// Keeps a second cache holding the same HandcraftStep objects as StepBuilder. GetEntity asks
    /// StepBuilder for the step, so the entity it returns is already a built Step, and LoadByEntity
    /// only casts it.
    /// </summary>
    public class HandcraftStepFactory : NodeFactory<HandcraftStep>
    {
        private static HandcraftStepFactory _Factory = null;

        private HandcraftStepFactory() { }

        public static HandcraftStepFactory Instance()
        {
            if (_Factory == null)
                _Factory = new HandcraftStepFactory();
            return _Factory;
        }

        public override HandcraftStep Create()
        {
            HandcraftStep item = new HandcraftStep(Guid.NewGuid());
            // New hand steps default to a DisposeScale of 100, and the other settings keep their
            // type defaults.
            item.DisposeScale = 100;
            // NEW has the same value as Added and Default in SerializStatusType.
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            // The step is registered in both caches, so StepBuilder lookups and link wiring find
            // it before it is saved.
            StepBuilderFactory.Instance().Builder.Items.Add(item);
            return item;
        }

        protected override object GetEntity(Guid Id)
        {
            return StepBuilderFactory.Instance().Builder.Load(Id);
        }

        protected override HandcraftStep LoadByEntity(object Entity)
        {
            // The result is null when StepBuilder found no step. It is also null when the step
            // found is an AutoStep or FlowReference, because the as-cast fails.
            return Entity as HandcraftStep;
        }
    }
}
