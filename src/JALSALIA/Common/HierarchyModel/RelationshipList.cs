/*
 * Holds one side, previous or next, of a linked node's relationships, while each relationship is
 * stored in two lists: the Nexts of its Previous node and the Previoues of its Next node. Add and
 * Remove update both lists whichever list they are called on, and mark both nodes dirty. Clear
 * detaches a node's relationships from both ends without marking anything.
 */
using System.Collections.Generic;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 一个节点的前驱或后继关系，关系同时记在两端节点上
    /// </summary>
    public class RelationshipList : IEnumerable<Relationship>
    {
        private readonly LinkedNode _Owner;
        /// <summary>
        /// True for a Nexts list, where the owner is the Previous end; false for a Previoues list,
        /// where the owner is the Next end.
        /// </summary>
        private readonly bool _IsNexts;
        private readonly List<Relationship> _Items = new List<Relationship>();

        internal RelationshipList(LinkedNode Owner, bool IsNexts)
        {
            _Owner = Owner;
            _IsNexts = IsNexts;
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        /// <summary>
        /// 建立本节点与另一节点间的新关系
        /// </summary>
        public Relationship Add(LinkedNode Node, RelationshipParameter Parameter = null)
        {
            Relationship item = _IsNexts ? new Relationship(_Owner, Node, Parameter) : new Relationship(Node, _Owner, Parameter);
            item.Previous.Nexts._Items.Add(item);
            item.Next.Previoues._Items.Add(item);
            // A new relationship is Default, so SetDirty leaves its status unchanged and only
            // marks the two nodes dirty. Adding the same pair twice creates two separate
            // relationships.
            item.SetDirty();
            return item;
        }

        /// <summary>
        /// 取消一个关系，两端节点随之需要保存
        /// </summary>
        public bool Remove(Relationship Item)
        {
            // Only relationships held in this list are removed; the relationship's own
            // SerializStatus is not changed.
            if (!_Items.Contains(Item))
                return false;
            Item.Previous.Nexts._Items.Remove(Item);
            Item.Next.Previoues._Items.Remove(Item);
            Item.Previous.SetDirty();
            Item.Next.SetDirty();
            return true;
        }

        /// <summary>
        /// 节点删除后，其关系从两端节点中移出
        /// </summary>
        internal void Clear()
        {
            // Iterates a copy because one of the two removals deletes from this very list.
            foreach (Relationship item in _Items.ToArray())
            {
                item.Previous.Nexts._Items.Remove(item);
                item.Next.Previoues._Items.Remove(item);
            }
        }

        public IEnumerator<Relationship> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
