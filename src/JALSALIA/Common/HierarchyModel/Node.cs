/*
 * Base for stored nodes that track their own save state. SYNCED marks a node that matches the
 * database; a Name change moves it to Modified, and Remove moves it to Deleted. Update then calls
 * the subclass hook for the current state (add, modify or remove), always runs OnCustomUpdate, and
 * ends at SYNCED.
 */
using System;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点：有 Id 和名称，记录自身的序列化状态，由 Update 保存
    /// </summary>
    public abstract class Node
    {
        private string _Name;

        protected Node(Guid Id)
        {
            this.Id = Id;
        }

        public Guid Id { get; internal set; }

        public string Name
        {
            get { return _Name; }
            set
            {
                // Assigning the same name changes nothing and does not mark the node modified.
                if (_Name != value)
                {
                    _Name = value;
                    this.SetDirty();
                }
            }
        }

        public SerializStatusType SerializStatus { get; set; }

        /// <summary>
        /// 节点所在的列表，节点删除后从中移出
        /// </summary>
        internal System.Collections.IList OwnerList { get; set; }

        /// <summary>
        /// 已保存的节点被修改：标记为已修改；新建或已移除的节点不变
        /// </summary>
        public void SetDirty()
        {
            // Only a SYNCED node becomes Modified. A Default node stays Default, so it is still
            // added on Update, and a Deleted node stays Deleted.
            if (this.SerializStatus == SerializStatusType.SYNCED)
                this.SerializStatus = SerializStatusType.Modified;
        }

        /// <summary>
        /// 标记为已移除，随后的 Update 将其删除
        /// </summary>
        public void Remove()
        {
            // This applies unconditionally, so even a node that was never saved goes through
            // OnRemove on its next Update.
            this.SerializStatus = SerializStatusType.Deleted;
        }

        /// <summary>
        /// 按序列化状态新增、修改或删除，再处理自定义的保存，之后与数据库一致
        /// </summary>
        public void Update()
        {
            switch (this.SerializStatus)
            {
                case SerializStatusType.Default:
                    this.OnAddNew();
                    break;
                case SerializStatusType.Modified:
                    this.OnModify();
                    break;
                case SerializStatusType.Deleted:
                    this.OnRemove();
                    // The node leaves its owner list only after OnRemove has completed.
                    if (this.OwnerList != null) this.OwnerList.Remove(this);
                    LinkedNode linked = this as LinkedNode;
                    // A deleted LinkedNode drops both of its relationship lists.
                    if (linked != null) { linked.Previoues.Clear(); linked.Nexts.Clear(); }
                    break;
            }
            // This runs for every state, including SYNCED, where no add, modify or remove happens.
            this.OnCustomUpdate();
            // If a hook throws, this line is not reached and the state is kept, so the next Update
            // repeats the same step.
            this.SerializStatus = SerializStatusType.SYNCED;
        }

        protected abstract void OnAddNew();

        protected abstract void OnModify();

        protected abstract void OnRemove();

        protected virtual void OnCustomUpdate() { }
    }
}
