/*
 * Represents one directed link from a Previous node to a Next node with an optional parameter.
 * Marking the link dirty moves a saved link to Modified and marks both end nodes dirty.
 */
namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 两个节点间的关系：前驱、后继和关联参数
    /// </summary>
    public class Relationship
    {
        internal Relationship(LinkedNode Previous, LinkedNode Next, RelationshipParameter Parameter)
        {
            this.Previous = Previous;
            this.Next = Next;
            this.Parameter = Parameter;
            // Gives the parameter a back-reference to this relationship; a null parameter is
            // allowed.
            if (Parameter != null)
                Parameter.Owner = this;
        }

        public LinkedNode Previous { get; private set; }

        public LinkedNode Next { get; private set; }

        public RelationshipParameter Parameter { get; private set; }

        public SerializStatusType SerializStatus { get; set; }

        /// <summary>
        /// 参数被修改：已保存的关系标记为已修改，两端节点随之需要保存
        /// </summary>
        public void SetDirty()
        {
            // Only SYNCED becomes Modified: a new (Default) relationship stays new, and Modified
            // or Deleted stay as they are.
            if (this.SerializStatus == SerializStatusType.SYNCED)
                this.SerializStatus = SerializStatusType.Modified;
            this.Previous.SetDirty();
            this.Next.SetDirty();
        }
    }
}
