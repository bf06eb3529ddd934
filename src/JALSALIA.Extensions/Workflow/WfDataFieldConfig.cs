/*
 * Keeps, for one handcraft workflow step, the setting of one data field: its status, its
 * validation status and a sort Sequence. Each setter calls SetDirty only when the value actually
 * changes. The Node base then persists through OnAddNew, OnModify or OnRemove, and each of these
 * opens its own data context and submits right away. WfDataFieldConfigFactory is a lazily created
 * single instance whose Items list acts as a cache shared by every caller. Create adds unsaved
 * instances to that cache, and GetWfDataFieldConfigs merges stored rows for a step into it before
 * answering from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JALSALIA;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    public class WfDataFieldConfig : Node
    {
        /// <summary>
        /// Each new instance gets a fresh identity, which Create relies on.
        /// </summary>
        public WfDataFieldConfig() : base(Guid.NewGuid()) { }
        /// <summary>
        /// Keeps an existing identity; LoadByEntity uses this to match a stored row's Id.
        /// </summary>
        public WfDataFieldConfig(Guid Id) : base(Id) { }

        /// <summary>
        /// Stays null until assigned; OnAddNew and OnModify read Step.Id, so a Step must be set
        /// before the object is saved.
        /// </summary>
        private HandcraftStep _Step=null;
        private string _DataSet;
        private string _Field;
        private FieldStatusType _FieldStatus;
        private FieldValidateStatusType _FieldValidateStatus;
        private int _Sequence = 0;

        public HandcraftStep Step
        {
            get { return _Step; }
            set
            {
                // Reassigning the current value does not call SetDirty, so it leaves the dirty
                // state unchanged.
                if (_Step != value)
                {
                    _Step = value;
                    SetDirty();
                }
            }
        }

        public string DataSet
        {
            get { return _DataSet; }
            set
            {
                if (_DataSet != value)
                {
                    _DataSet = value;
                    SetDirty();
                }
            }
        }

        public string Field
        {
            get { return _Field; }
            set
            {
                if (_Field != value)
                {
                    _Field = value;
                    SetDirty();
                }
            }
        }

        public FieldStatusType FieldStatus
        {
            get { return _FieldStatus; }
            set
            {
                if (_FieldStatus != value)
                {
                    _FieldStatus = value;
                    SetDirty();
                }
            }
        }

        public FieldValidateStatusType FieldValidateStatus
        {
            get { return _FieldValidateStatus; }
            set
            {
                if (_FieldValidateStatus != value)
                {
                    _FieldValidateStatus = value;
                    SetDirty();
                }
            }
        }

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

        protected override void OnAddNew()
        {
            // A new context per call, so nothing tracked by other contexts is shared or reused.
            Basic_WokflowDataClassesDataContext db = new Basic_WokflowDataClassesDataContext();

            Basic_WfDataFieldConfig wdfc = new Basic_WfDataFieldConfig();
            wdfc.Id = this.Id;
            wdfc.DataSet = this.DataSet;
            wdfc.Field = this.Field;
            // Enums are stored as their integer values and turned back with casts in LoadByEntity.
            wdfc.FieldStatus = (int)this.FieldStatus;
            wdfc.FieldValidateStatus = (int)FieldValidateStatus;
            wdfc.Sequence = this.Sequence;
            // Throws NullReferenceException when Step is null, before anything is inserted.
            wdfc.StepId = this.Step.Id;
            

            db.Basic_WfDataFieldConfig.InsertOnSubmit(wdfc);
            db.SubmitChanges();
        }
        protected override void OnModify()
        {
            Basic_WokflowDataClassesDataContext db = new Basic_WokflowDataClassesDataContext();

            // Finds the stored row by Id; if none exists, nothing is written and there is no
            // insert in its place.
            Basic_WfDataFieldConfig wdfc = db.Basic_WfDataFieldConfig.FirstOrDefault(p => p.Id == this.Id);
            if (wdfc != null)
            {
                wdfc.DataSet = this.DataSet;
                wdfc.Field = this.Field;
                wdfc.FieldStatus = (int)this.FieldStatus;
                wdfc.FieldValidateStatus = (int)FieldValidateStatus;
                wdfc.Sequence = this.Sequence;
                wdfc.StepId = this.Step.Id;

                db.SubmitChanges();
            }
        }
        protected override void OnRemove()
        {
            // The instance leaves the shared cache before the database delete runs, so it is gone
            // from the cache even if the delete then throws.
            WfDataFieldConfigFactory.Instance().Items.Remove(this);

            Basic_WokflowDataClassesDataContext db = new Basic_WokflowDataClassesDataContext();

            // Matches zero or one rows by Id; with zero matches SubmitChanges has nothing to
            // delete.
            db.Basic_WfDataFieldConfig.DeleteAllOnSubmit(db.Basic_WfDataFieldConfig.Where(t => t.Id == this.Id));
            db.SubmitChanges();   
        }

    }
    public class WfDataFieldConfigFactory : NodeFactory<WfDataFieldConfig>
    {
        private WfDataFieldConfigFactory() { }

        private static WfDataFieldConfigFactory _Factory=null;
        /// <summary>
        /// The first call creates the factory and later calls return the same object, so every
        /// caller shares one Items cache.
        /// </summary>
        public static WfDataFieldConfigFactory Instance()
        {
            //线程非安全
            if (_Factory == null)
            {
                _Factory = new WfDataFieldConfigFactory();
            }
            return _Factory;
        }

        /// <summary>
        /// The new instance exists only in the cache. Its Step is null, so GetWfDataFieldConfigs
        /// only returns it once a Step is assigned.
        /// </summary>
        public override WfDataFieldConfig Create()
        {
            WfDataFieldConfig wdfc = new WfDataFieldConfig();
            wdfc.DataSet = string.Empty;
            wdfc.Field = string.Empty;
            wdfc.FieldStatus = FieldStatusType.Write;
            wdfc.FieldValidateStatus = FieldValidateStatusType.NotValidate;
            wdfc.Sequence = 0;
            wdfc.Step = null;

            // Marks it as not yet stored, unlike instances loaded from the database, which are
            // marked Serialized.
            wdfc.SerializStatus = SerializStatusType.NotSerialize;

            this.Items.Add(wdfc);
            return wdfc;
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            Basic_WokflowDataClassesDataContext db = new Basic_WokflowDataClassesDataContext();

            return db.Basic_WfDataFieldConfig.FirstOrDefault(p => p.Id == Id);
        }

        protected override WfDataFieldConfig LoadByEntity(object Entity)
        {
            // The as cast yields null for a null entity or one of another type, and the method
            // then returns null.
            Basic_WfDataFieldConfig wdfc = Entity as Basic_WfDataFieldConfig;
            if (wdfc == null) return null;

            // The step is loaded through HandcraftStepFactory from the stored StepId rather than
            // read from this row.
            return new WfDataFieldConfig(wdfc.Id) {DataSet=wdfc.DataSet, Field=wdfc.Field, FieldStatus=(FieldStatusType)wdfc.FieldStatus,FieldValidateStatus=(FieldValidateStatusType)wdfc.FieldValidateStatus, Sequence = wdfc.Sequence, Step =HandcraftStepFactory.Instance().Load( wdfc.StepId) };
        }

        public IEnumerable<WfDataFieldConfig> GetWfDataFieldConfigs(HandcraftStep thisStep)
        {
            Basic_WokflowDataClassesDataContext db = new Basic_WokflowDataClassesDataContext();

            // Reads every stored row for the step, ordered by Sequence, into an array before the
            // loop so the query runs once.
            Basic_WfDataFieldConfig[] WfDataFieldConfigs = db.Basic_WfDataFieldConfig.Where(p => p.StepId == thisStep.Id).OrderBy(p => p.Sequence).ToArray();
            foreach (Basic_WfDataFieldConfig Entity in WfDataFieldConfigs)
            {
                // On a cache hit the in-memory instance is kept, so unsaved edits to it are not
                // overwritten by database values.
                WfDataFieldConfig wdfc = this.FindByCache(Entity.Id);
                if (wdfc == null)
                {
                    wdfc = LoadByEntity(Entity);
                    wdfc.SerializStatus = SerializStatusType.Serialized;
                    this.Items.Add(wdfc);
                }
            }

            // The answer comes from the cache, so it also includes created but unsaved entries for
            // this step. For example, with stored sequences 2 and 1 and a new cached entry with 0,
            // the order is 0, 1, 2. The query is deferred and reads Items when enumerated.
            return this.Items.Where(p => p.Step != null && p.Step.Id == thisStep.Id).OrderBy(p=>p.Sequence);
        }
    }
}
