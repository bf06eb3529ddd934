namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点（或节点关系）的序列化状态，同一状态的各个名称取同一个值
    /// </summary>
    public enum SerializStatusType
    {
        /// <summary>
        /// 新建，尚未保存
        /// </summary>
        Default = 0,
        NEW = Default,
        NotSerialize = Default,
        Serializing = Default,
        Added = Default,
        /// <summary>
        /// 已保存或已加载，与数据库一致
        /// </summary>
        SYNCED = 1,
        Serialized = SYNCED,
        Deserializing = SYNCED,
        Create = SYNCED,
        Created = SYNCED,
        /// <summary>
        /// 已修改，尚未保存
        /// </summary>
        Modified = 2,
        /// <summary>
        /// 已移除，尚未保存
        /// </summary>
        Deleted = 3
    }
}
