/*
 * Creates, loads and caches WfDataSet nodes through one shared factory instance. Create starts a
 * data set with empty strings, no Flow, IsMaster false and NEW status, and adds it to Items. Rows
 * from Basic_WfDataSet become nodes whose Flow is loaded through FlowFactory. They are marked
 * SYNCED and cached only when their Id is not already cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    public class WfDataSetFactory : NodeFactory<WfDataSet>
    {
        private static WfDataSetFactory _Factory = null;

        private WfDataSetFactory() { }

        /// <summary>
        /// Builds the factory on the first call and returns that same object afterwards.
        /// </summary>
        public static WfDataSetFactory Instance()
        {
            if (_Factory == null)
                _Factory = new WfDataSetFactory();
            return _Factory;
        }

        /// <summary>
        /// Flow stays null here. The caller must assign one before the data set is saved, and
        /// before GetWfDataSets can return it.
        /// </summary>
        public override WfDataSet Create()
        {
            WfDataSet item = new WfDataSet();
            item.Connection = string.Empty;
            item.DataSet = string.Empty;
            item.Flow = null;
            item.ForeignKey = string.Empty;
            item.IsMaster = false;
            item.PrimaryKey = string.Empty;
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        protected override object GetEntity(System.Guid Id)
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            return dc.Basic_WfDataSet.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// Resolves FlowId through FlowFactory.Load, so loading a data set also loads its workflow.
        /// Any input that is not a Basic_WfDataSet gives null.
        /// </summary>
        protected override WfDataSet LoadByEntity(object Entity)
        {
            Basic_WfDataSet entity = Entity as Basic_WfDataSet;
            if (entity == null) return null;
            WfDataSet item = new WfDataSet(entity.Id);
            item.Connection = entity.Connection;
            item.DataSet = entity.DataSet;
            item.Flow = FlowFactory.Instance().Load(entity.FlowId);
            item.ForeignKey = entity.ForeignKey;
            item.IsMaster = entity.IsMaster;
            item.PrimaryKey = entity.PrimaryKey;
            return item;
        }

        /// <summary>
        /// 指定工作流查询数据源
        /// </summary>
        /// <returns></returns>
        public IEnumerable<WfDataSet> GetWfDataSets(Flow thisFlow)
        {
            // Caches the stored rows of thisFlow and then filters the whole cache by Flow Id.
            // Unsaved data sets from Create that were given this Flow are returned too, while
            // those with a null Flow are skipped. The filter is deferred, so it sees Items as they
            // are when the result is enumerated.
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfDataSet[] arrData = dc.Basic_WfDataSet.Where(p => p.FlowId == thisFlow.Id).ToArray();
            foreach (Basic_WfDataSet dr in arrData)
            {
                WfDataSet item = this.FindByCache(dr.Id);
                if (item == null)
                {
                    item = this.LoadByEntity(dr) as WfDataSet;
                    item.SerializStatus = SerializStatusType.SYNCED;
                    this.Items.Add(item);
                }
            }
            return this.Items.Where(p => p.Flow != null && p.Flow.Id == thisFlow.Id);
        }

    }
}
