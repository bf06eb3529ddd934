/*
 * Creates, loads and caches WfButton nodes through one shared factory instance. Create gives a new
 * button empty strings, Sequence 0 and NEW status, and adds it to Items. Rows read from
 * Basic_WfButton become nodes through LoadByEntity, are marked SYNCED and are cached only when no
 * node with the same Id is already cached. A cached, possibly edited node is therefore never
 * replaced by its stored copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Extensions.Workflow
{
    public class WfButtonFactory : NodeFactory<WfButton>
    {
        private static WfButtonFactory _Factory = null;

        private WfButtonFactory() { }

        /// <summary>
        /// Builds the factory on the first call and returns that same object on every later call.
        /// </summary>
        public static WfButtonFactory Instance()
        {
            if (_Factory == null)
                _Factory = new WfButtonFactory();
            return _Factory;
        }

        /// <summary>
        /// Empty strings replace nulls so that callers and OnAddNew see defined values.
        /// SerializStatus is set to NEW after the setters have run. The button joins Items before
        /// it is saved, so cache lookups can already find it.
        /// </summary>
        public override WfButton Create()
        {
            WfButton item = new WfButton();
            item.Comment = string.Empty;
            item.ImagePath = string.Empty;
            item.ClickEventScript = string.Empty;
            item.Sequence = 0;
            item.SerializStatus = SerializStatusType.NEW;
            this.Items.Add(item);
            return item;
        }

        protected override object GetEntity(System.Guid Id)
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            return dc.Basic_WfButton.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// Returns null for any object that is not a Basic_WfButton. A null Comment column becomes
        /// an empty string, while the other columns are copied as they are.
        /// </summary>
        protected override WfButton LoadByEntity(object Entity)
        {
            Basic_WfButton entity = Entity as Basic_WfButton;
            if (entity == null) return null;
            WfButton item = new WfButton(entity.Id);
            item.Comment = entity.Comment != null ? entity.Comment : string.Empty;
            item.ImagePath = entity.ImagePath;
            item.Name = entity.Name;
            item.ClickEventScript = entity.ClickEventScript;
            item.Sequence = entity.Sequence;
            return item;
        }

        /// <summary>
        /// Example: stored Sequences 2 and 1, plus an unsaved cached button with Sequence 0, come
        /// back ordered 0, 1, 2. The final OrderBy is deferred, so it sorts Items as they are when
        /// the result is enumerated.
        /// </summary>
        public IEnumerable<WfButton> GetAllWfButtons()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfButton[] arrData = dc.Basic_WfButton.OrderBy(p => p.Sequence).ToArray();
            foreach (Basic_WfButton dr in arrData)
            {
                WfButton item = this.FindByCache(dr.Id);
                if (item == null)
                {
                    item = this.LoadByEntity(dr) as WfButton;
                    item.SerializStatus = SerializStatusType.SYNCED;
                    this.Items.Add(item);
                }
            }
            return this.Items.OrderBy(p => p.Sequence);
        }
    }
}
