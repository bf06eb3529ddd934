/*
 * Represents a workflow button as a hierarchy node and mirrors it into the Basic_WfButton table.
 * Each property setter stores the value and calls SetDirty only on a real change. The OnAddNew,
 * OnModify and OnRemove overrides each open a new data context, work on the row whose Id matches
 * the node's Id, and submit at once. Removal also takes the node out of WfButtonFactory's Items
 * cache, which is where Create and the load methods put it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流按钮类
    /// </summary>
    public class WfButton : Node
    {
        /// <summary>
        /// A new button gets a fresh Guid. The Guid overload is used by
        /// WfButtonFactory.LoadByEntity to rebuild a button under the Id of an existing row.
        /// </summary>
        public WfButton()
            : base(System.Guid.NewGuid()) { }

        public WfButton(System.Guid Id)
            : base(Id) { }

        private string _ImagePath;
        /// <summary>
        /// 图片的物理绝对地址
        /// </summary>
        public string ImagePath
        {
            get { return _ImagePath; }
            set
            {
                if (_ImagePath != value)
                {
                    _ImagePath = value;
                    this.SetDirty();
                }
            }
        }

        private string _ClickEventScript;
        /// <summary>
        /// 按钮被单击时执行的脚本函数
        /// </summary>
        public string ClickEventScript
        {
            get { return _ClickEventScript; }
            set
            {
                if (_ClickEventScript != value)
                {
                    _ClickEventScript = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// WfButtonFactory.GetAllWfButtons orders both its database query and its returned list by
        /// this value. Equal values keep no defined relative order in the query.
        /// </summary>
        private int _Sequence;
        /// <summary>
        /// 控件的排序号
        /// </summary>
        public int Sequence
        {
            get { return _Sequence; }
            set
            {
                if (_Sequence != value)
                {
                    _Sequence = value;
                    this.SetDirty();
                }
            }
        }

        private string _Comment;
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment
        {
            get { return _Comment; }
            set
            {
                if (_Comment != value)
                {
                    _Comment = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Copies Name and the four stored properties into a new row keyed by this node's Id.
        /// Nothing else is written for the button.
        /// </summary>
        protected override void OnAddNew()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfButton entity = new Basic_WfButton();
            entity.Id = this.Id;
            entity.ImagePath = this.ImagePath;
            entity.Name = this.Name;
            entity.ClickEventScript = this.ClickEventScript;
            entity.Sequence = this.Sequence;
            entity.Comment = this.Comment;
            dc.Basic_WfButton.InsertOnSubmit(entity);
            dc.SubmitChanges();
        }

        /// <summary>
        /// Looks the row up by Id and overwrites every copied column. If no row has this Id,
        /// nothing is written and no error is raised.
        /// </summary>
        protected override void OnModify()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfButton entity = dc.Basic_WfButton.FirstOrDefault(p => p.Id == this.Id);
            if (entity != null)
            {
                entity.Comment = this.Comment;
                entity.ImagePath = this.ImagePath;
                entity.Name = this.Name;
                entity.ClickEventScript = this.ClickEventScript;
                entity.Sequence = this.Sequence;
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Drops the button from the factory cache first, so later GetAllWfButtons results no
        /// longer include this node. DeleteAllOnSubmit over the Id filter deletes every matching
        /// row, and when no row matches the submit deletes nothing.
        /// </summary>
        protected override void OnRemove()
        {
            WfButtonFactory.Instance().Items.Remove(this);
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            dc.Basic_WfButton.DeleteAllOnSubmit(dc.Basic_WfButton.Where(p => p.Id == this.Id));
            dc.SubmitChanges();
        }
    }
}
