/*
 * Maps the workflow tables to classes through LINQ to SQL attributes. Each new context opens from
 * the JALSALIAApplicationConnectionString entry in the configuration, and callers such as
 * Task.Save and HandcraftTaskFactory create a new context for each operation. The entity classes
 * are plain field sets, and any meaning of their columns lives in the code that reads them.
 */
namespace JALSALIA.Workflow
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// 工作流运行时的数据上下文：流程、步骤、流程实例和任务。
    /// </summary>
    [Database(Name = "JALSALIAApplication")]
    public class WorkflowDataClassesDataContext : DataContext
    {
        /// <summary>
        /// Static, so the attribute mapping is built once and shared by every context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// If the named connection string is missing, the indexer gives null and reading
        /// ConnectionString throws.
        /// </summary>
        public WorkflowDataClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<Basic_WfFlow> Basic_WfFlow { get { return this.GetTable<Basic_WfFlow>(); } }

        public Table<Basic_WfStep> Basic_WfStep { get { return this.GetTable<Basic_WfStep>(); } }

        public Table<Basic_WfFlowInstance> Basic_WfFlowInstance { get { return this.GetTable<Basic_WfFlowInstance>(); } }

        public Table<Basic_WfTask> Basic_WfTask { get { return this.GetTable<Basic_WfTask>(); } }

        /// <summary>
        /// The property name differs from the class: Consign is mapped to dbo.Basic_WfConsign.
        /// </summary>
        public Table<Consign> Basic_WfConsign { get { return this.GetTable<Consign>(); } }
    }

    [Table(Name = "dbo.Basic_WfFlow")]
    public class Basic_WfFlow
    {
        /// <summary>
        /// A Column with no Name maps to the column of the same name as the field.
        /// </summary>
        [Column(IsPrimaryKey = true)] public Guid Id;
        [Column] public string Name;
        [Column] public string Comment;
        [Column] public int Status;
        [Column] public int CompleteDeleted;
        [Column] public int CanInstanceCount;
        [Column] public Guid? FirstStepId;
        [Column] public string Managers;
        [Column] public string Owners;
    }

    [Table(Name = "dbo.Basic_WfStep")]
    public class Basic_WfStep
    {
        [Column(IsPrimaryKey = true)] public Guid Id;
        [Column] public Guid FlowId;
        [Column] public string StepType;
        [Column] public string Name;
        [Column] public string Comment;
        [Column] public int Sequence;
        [Column] public string Nexts;
        [Column] public string Settings;
    }

    [Table(Name = "dbo.Basic_WfFlowInstance")]
    public class Basic_WfFlowInstance
    {
        [Column(IsPrimaryKey = true)] public Guid Id;
        [Column] public Guid FlowId;
        [Column] public string Name;
        /// <summary>
        /// Null until the instance's first task is recorded.
        /// </summary>
        [Column] public Guid? FirstTaskId;
        [Column] public bool IsCompleted;
        [Column] public DateTime CreateDatetime;
        [Column] public DateTime? CompleteDatetime;
    }

    [Table(Name = "dbo.Basic_WfTask")]
    public class Basic_WfTask
    {
        [Column(IsPrimaryKey = true)] public Guid Id;
        [Column] public Guid FlowInstanceId;
        [Column] public Guid StepId;
        [Column] public Guid GroupId;
        /// <summary>
        /// Null for a task that no other task created.
        /// </summary>
        [Column] public Guid? PreviousId;
        [Column] public string Name;
        [Column] public string Comment;
        [Column] public string AppParameters;
        [Column] public Guid? ReceiveUser;
        [Column] public Guid? SendUser;
        [Column] public DateTime ReceiveDatetime;
        [Column] public DateTime? CompleteDatetime;
        /// <summary>
        /// Holds TaskStatus flags as an int, cast in Task.Save and in LoadByEntity.
        /// </summary>
        [Column] public int Status;
    }

    /// <summary>
    /// 委托：人员在一段时间内把自己接收的任务交给另一人员处理。
    /// </summary>
    [Table(Name = "dbo.Basic_WfConsign")]
    public class Consign
    {
        [Column(IsPrimaryKey = true)] public Guid Id;
        [Column] public Guid Consigner;
        [Column] public Guid Consignee;
        [Column] public DateTime BeginDatetime;
        [Column] public DateTime EndDatetime;
    }
}
