/*
 * Adds three more tables to the evaluation context: model items, the parent/child structure that
 * orders them, and task templates. None of the classes declare association attributes. Links such
 * as ParentID, ChildID or Model_ID are therefore plain Guid columns, and related rows must be
 * joined explicitly in queries. Every key and every NOT NULL column is non-nullable in C#, so a
 * row cannot be materialized while such a column holds NULL.
 */
namespace JALSALIA.Applications.Evaluation
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// 考评数据上下文：考评模型、模型结构与任务模板
    /// </summary>
    public partial class EvaluationDataClassesDataContext
    {
        public Table<E_ModelItem> E_ModelItem
        {
            get { return this.GetTable<E_ModelItem>(); }
        }

        public Table<E_ModelItem_BOM> E_ModelItem_BOM
        {
            get { return this.GetTable<E_ModelItem_BOM>(); }
        }

        public Table<E_TaskTemplate> E_TaskTemplate
        {
            get { return this.GetTable<E_TaskTemplate>(); }
        }
    }

    /// <summary>
    /// 考评模型节点
    /// </summary>
    [Table(Name = "dbo.E_ModelItem")]
    public partial class E_ModelItem
    {
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ItemID { get; set; }

        [Column(DbType = "NVarChar(200)")]
        public string ItemName { get; set; }

        [Column(DbType = "NVarChar(1000)")]
        public string Comment { get; set; }

        /// <summary>
        /// Create_MemID and Create_DateTime are not generated by the mapping, so the caller must
        /// fill them before an insert.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL")]
        public Guid Create_MemID { get; set; }

        [Column(DbType = "DateTime NOT NULL")]
        public DateTime Create_DateTime { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string Code { get; set; }

        /// <summary>
        /// This is a NOT NULL Guid, so an unset value is stored as Guid.Empty instead of NULL.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL")]
        public Guid value_compute_model_id { get; set; }

        /// <summary>
        /// The allowed values of Status are not defined in these classes.
        /// </summary>
        [Column(DbType = "Int NOT NULL")]
        public int Status { get; set; }
    }

    /// <summary>
    /// 考评模型结构：父节点、子节点与顺序
    /// </summary>
    [Table(Name = "dbo.E_ModelItem_BOM")]
    public partial class E_ModelItem_BOM
    {
        /// <summary>
        /// ParentID and ChildID together form the primary key, so a given parent/child pair can be
        /// stored only once.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ParentID { get; set; }

        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ChildID { get; set; }

        /// <summary>
        /// The name is bracketed because INDEX is a reserved word in SQL Server. Storage makes LINQ
        /// to SQL read and write _Index directly, bypassing the property.
        /// </summary>
        [Column(Name = "[Index]", Storage = "_Index", DbType = "Int NOT NULL")]
        public int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }

        private int _Index;
    }

    /// <summary>
    /// 考评任务模板：挂在模型节点上的任务
    /// </summary>
    [Table(Name = "dbo.E_TaskTemplate")]
    public partial class E_TaskTemplate
    {
        /// <summary>
        /// Each template is identified by its own ID. The Guid in Model_ID is stored without any
        /// declared relation to another table.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID { get; set; }

        [Column(DbType = "NVarChar(200)")]
        public string Name { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int Type { get; set; }

        [Column(DbType = "UniqueIdentifier NOT NULL")]
        public Guid Model_ID { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int Status { get; set; }

        [Column(DbType = "NVarChar(1000)")]
        public string Objects { get; set; }

        [Column(DbType = "NVarChar(1000)")]
        public string Comment { get; set; }

        /// <summary>
        /// Bit NOT NULL maps to a non-nullable bool.
        /// </summary>
        [Column(DbType = "Bit NOT NULL")]
        public bool is_Expand { get; set; }
    }
}
