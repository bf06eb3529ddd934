namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点关系的关联参数，修改时经 Owner.SetDirty() 标记所属关系
    /// </summary>
    public abstract class RelationshipParameter
    {
        /// <summary>
        /// 参数所属的关系，加入关系前为 null
        /// </summary>
        public Relationship Owner { get; internal set; }
    }
}
