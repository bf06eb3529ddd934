/*
 * Base node that also keeps the relationships in which it is the later node and those in which it
 * is the earlier node. Both lists are created in the constructor with this node as owner, and
 * Node.Update clears both when the node is deleted.
 */
using System;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 有前后关系的节点
    /// </summary>
    public abstract class LinkedNode : Node
    {
        protected LinkedNode(Guid Id)
            : base(Id)
        {
            // Both lists take this node as owner and differ only in the flag: false for Previoues,
            // true for Nexts.
            this.Previoues = new RelationshipList(this, false);
            this.Nexts = new RelationshipList(this, true);
        }

        /// <summary>
        /// 以本节点为后继的关系
        /// </summary>
        public RelationshipList Previoues { get; private set; }

        /// <summary>
        /// 以本节点为前驱的关系
        /// </summary>
        public RelationshipList Nexts { get; private set; }
    }
}
