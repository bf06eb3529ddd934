/*
 * Declares the evaluation LINQ to SQL context with one table, E_Value_Compute_Model, whose rows
 * pair a Guid key with code text. The context is partial, so other declarations can add more table
 * properties to it. It reads the JALSALIAApplicationConnectionString configuration entry.
 */
namespace JALSALIA.Applications.Evaluation
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// 考评数据上下文（此处只有计算器模型表，其余表属考评部分）
    /// </summary>
    [Database(Name = "JALSALIAApplication")]
    public partial class EvaluationDataClassesDataContext : DataContext
    {
        private static MappingSource mappingSource = new AttributeMappingSource();

        public EvaluationDataClassesDataContext() :
            base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<E_Value_Compute_Model> E_Value_Compute_Model
        {
            get { return this.GetTable<E_Value_Compute_Model>(); }
        }
    }

    /// <summary>
    /// 计算器模型：计算器的 C# 代码
    /// </summary>
    [Table(Name = "dbo.E_Value_Compute_Model")]
    public partial class E_Value_Compute_Model
    {
        /// <summary>
        /// The DbType is used when the mapping generates SQL or a schema. NOT NULL matches the
        /// non-nullable Guid.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID { get; set; }

        /// <summary>
        /// UpdateCheck.Never leaves this column out of the concurrency check on UPDATE, which is
        /// needed because SQL Server cannot compare NText values in a WHERE clause.
        /// </summary>
        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string CodeContent { get; set; }
    }
}
