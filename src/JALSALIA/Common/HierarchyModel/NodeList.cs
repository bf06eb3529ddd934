/*
 * A collection owned by a node that marks that node dirty after every insert, replace, remove or
 * clear, so any change to the list makes the owner need saving. Inserted items that are Node
 * objects also get this list as their OwnerList.
 */
using System.Collections.ObjectModel;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 属于一个节点的列表，列表改变时所属节点需要保存
    /// </summary>
    public class NodeList<T> : Collection<T>
    {
        private readonly Node _Owner;

        public NodeList(Node Owner)
        {
            _Owner = Owner;
        }

        protected override void InsertItem(int index, T item)
        {
            // The base call runs first, so a bad index throws before the owner is marked dirty;
            // the `is Node` test skips null and non-Node items.
            base.InsertItem(index, item);
            if (item is Node) (item as Node).OwnerList = this;
            _Owner.SetDirty();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            _Owner.SetDirty();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _Owner.SetDirty();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _Owner.SetDirty();
        }
    }
}
