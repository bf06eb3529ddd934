/*
 * Models a workflow button configuration: which button appears on which handcrafted step, in what
 * display order, plus a list of referenced buttons. WfButtonConfig tracks changes through its
 * setters and writes itself to the Basic_WfButtonConfig table in its OnAddNew, OnModify and
 * OnRemove overrides. WfButtonConfigFactory is a lazily created singleton that creates new
 * configs, rebuilds them from table rows and keeps them in its Items cache. Its GetWfButtonConfigs
 * lookups merge database rows into that cache and then query the cache.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// WfButtonConfig(按钮配置）
    /// </summary>
    public class WfButtonConfig : Common.HierarchyModel.Node
    {
        private HandcraftStep _Step = null;
        private WfButton _WfButton = null;
        private int _Sequence = 0;
        private Common.HierarchyModel.NodeList<WfButton> _References = null;

        public WfButtonConfig() : base(Guid.NewGuid())
        {
        }
        public WfButtonConfig(Guid Id)
            : base(Id)
        {
        }
        /// <summary>
        /// 对应的步骤
        /// </summary>
        public HandcraftStep Step
        {
            get { return _Step; }
            set
            {
                // Each setter calls SetDirty only when the value actually changes, so assigning
                // the same value leaves the node unchanged.
                if (_Step != value)
                {
                    _Step = value;
                    SetDirty();
                }
            }
        }
        /// <summary>
        /// 按纽
        /// </summary>
        public WfButton WfButton
        {
            get { return _WfButton; }
            set 
            {
                if (_WfButton != value)
                {
                    _WfButton = value;
                    SetDirty();
                }
            }
        }
        /// <summary>
        /// 前台呈现顺序
        /// </summary>
        public int Sequence
        {
            get { return _Sequence; }
            set 
            {
                if (_Sequence != value)
                {
                    _Sequence = value;
                    SetDirty();
                }
            }
        }
        /// <summary>
        /// 作为包含按纽再现
        /// </summary>
        public Common.HierarchyModel.NodeList<WfButton> References
        {
            get
            {
                // The list is created on first access and owned by this config, so the getter
                // never returns null.
                if (_References == null)
                {
                    _References = new Common.HierarchyModel.NodeList<WfButton>(this);
                }
                return _References;
            }
        }

        protected override void OnAddNew()
        {
            // Both WfButton and Step must be set before saving, because their Id values are read
            // directly.
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfButtonConfig t = new Basic_WfButtonConfig();
            t.Id = Id;
            t.ButtonId = WfButton.Id;
            t.Sequence = this.Sequence;
            t.StepId = Step.Id;
            // Referenced button ids are stored as one string joined with semicolons, so two
            // references give "id1;id2".
            t.References = string.Join(";",
                (from p in References select p.Id.ToString()).ToArray());
            dc.Basic_WfButtonConfig.InsertOnSubmit(t);
            dc.SubmitChanges();
        }
        protected override void OnModify()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfButtonConfig t = (from p in dc.Basic_WfButtonConfig where p.Id == Id select p).FirstOrDefault();
            // If no row with this Id exists, nothing is written.
            if (t != null)
            {
                t.ButtonId = WfButton.Id;
                t.Sequence = this.Sequence;
                t.StepId = Step.Id;
                t.References = string.Join(";",
                    (from p in References select p.Id.ToString()).ToArray());
                dc.SubmitChanges();
            }
        }
        protected override void OnRemove()
        {
            // The config is dropped from the factory cache first, so later lookups do not return
            // it once the row is deleted.
            WfButtonConfigFactory.Instance().Items.Remove(this);
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            dc.Basic_WfButtonConfig.DeleteAllOnSubmit(
                from t in dc.Basic_WfButtonConfig where t.Id == Id select t);
            dc.SubmitChanges();
        }
    }
    public class WfButtonConfigFactory : Common.HierarchyModel.NodeFactory<WfButtonConfig>
    {
        private WfButtonConfigFactory()
        {
        }
        private static WfButtonConfigFactory _Factory = null;
        public static WfButtonConfigFactory Instance()
        {
            // The single factory is built on the first call and reused afterwards, so its Items
            // cache is shared by all callers.
            if (_Factory == null)
            {
                _Factory = new WfButtonConfigFactory();
            }
            return _Factory;
        }
        public override WfButtonConfig Create()
        {
            WfButtonConfig rtn = new WfButtonConfig();
            rtn.WfButton = null;
            rtn.Sequence = 0;
            rtn.Step = null;
            // Button and step start unset, and the new config goes straight into the cache, so it
            // is visible to GetWfButtonConfigs once its step is set, even before it is saved.
            rtn.SerializStatus = Common.HierarchyModel.SerializStatusType.Default;
            this.Items.Add(rtn);
            return rtn;
        }
        protected override object GetEntity(Guid Id)
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            return (from p in dc.Basic_WfButtonConfig where p.Id == Id select p).FirstOrDefault();
        }

        protected override WfButtonConfig LoadByEntity(object Entity)
        {
            Basic_WfButtonConfig t = Entity as Basic_WfButtonConfig;
            // Any object that is not a Basic_WfButtonConfig row, including null from GetEntity,
            // yields null.
            if (t == null)
                return null;
            else
            {
                WfButtonConfig rtn = new WfButtonConfig(t.Id);
                rtn.WfButton = WfButtonFactory.Instance().Load(t.ButtonId);
                rtn.Sequence = t.Sequence;
                rtn.Step = HandcraftStepFactory.Instance().Load(t.StepId);
                if (!string.IsNullOrEmpty(t.References))
                {
                    // Empty pieces are skipped, so a stored value such as "a;b;" loads two
                    // referenced buttons, each resolved through WfButtonFactory.
                    string[] refids = t.References.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string refid in refids)
                    {
                        rtn.References.Add(WfButtonFactory.Instance().Load(refid));
                    }
                }
                return rtn;
            }
        }
        public IEnumerable<WfButtonConfig> GetWfButtonConfigs(HandcraftStep thisStep)
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            var qry = from p in dc.Basic_WfButtonConfig where p.StepId == thisStep.Id orderby p.Sequence select p;
            foreach (Basic_WfButtonConfig t in qry.ToArray())
            {
                // Rows already in the cache are left as they are, so in-memory changes are not
                // overwritten by database values.
                WfButtonConfig tmp = FindByCache(t.Id);
                if (tmp == null)
                {
                    tmp = LoadByEntity(t);
                    // Freshly loaded configs are marked with the Create status before they join
                    // the cache.
                    tmp.SerializStatus = JALSALIA.Common.HierarchyModel.SerializStatusType.Create;
                    Items.Add(tmp);
                }
            }
            // The result is a deferred query over the cache rather than over the rows just read.
            // It also includes cached configs for this step that are not in the database, and it
            // reflects cache changes made before it is enumerated.
            return (from p in Items where p.Step != null && p.Step.Id == thisStep.Id orderby p.Sequence select p);
        }
        //按纽本身的配置信息
        public IEnumerable<WfButtonConfig> GetWfButtonConfigs(WfButton Button)
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            var qry = from p in dc.Basic_WfButtonConfig where p.ButtonId == Button.Id orderby p.Sequence select p;
            foreach (Basic_WfButtonConfig t in qry.ToArray())
            {
                WfButtonConfig tmp = FindByCache(t.Id);
                if (tmp == null)
                {
                    tmp = LoadByEntity(t);
                    tmp.SerializStatus = JALSALIA.Common.HierarchyModel.SerializStatusType.Create;
                    Items.Add(tmp);
                }
            }
            // In memory the button is compared with == rather than by Id, and configs without a
            // step are left out.
            return (from p in Items where p.Step != null && p.WfButton == Button orderby p.Sequence select p);
        }
    }
}
