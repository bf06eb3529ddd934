/*
 * Maps the dbo.Basic_Message table for LINQ to SQL. The context takes its connection string from
 * the JALSALIAApplicationConnectionString entry in the configuration file and hands out the table
 * through its Basic_Message property. Each public field of Basic_Message is bound to a column of
 * the same name.
 */
namespace Basic_Messages
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// 系统通知的数据上下文
    /// </summary>
    [Database(Name = "JALSALIAApplication")]
    public class Basic_MessagesDataClassesDataContext : DataContext
    {
        /// <summary>
        /// The attribute mapping is built once and shared by every context instance, so the column
        /// attributes are not read again for each new context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// If the configuration has no entry with this name, the indexer returns null and reading
        /// ConnectionString throws before any query runs.
        /// </summary>
        public Basic_MessagesDataClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<Basic_Message> Basic_Message { get { return this.GetTable<Basic_Message>(); } }
    }

    [Table(Name = "dbo.Basic_Message")]
    public class Basic_Message
    {
        /// <summary>
        /// Instances are tracked by this key, and no database generation is declared for it, so new
        /// rows need a unique Guid set before they are inserted.
        /// </summary>
        [Column(IsPrimaryKey = true)] public Guid ID;
        [Column] public string Title;
        [Column] public string Code;
        [Column] public string Type;
        [Column] public Guid UserID;
        [Column] public string UserName;
        [Column] public string Caption;
        [Column] public string Content;
        [Column] public string URL;
        /// <summary>
        /// ValidTime and DisabledTime are non-nullable DateTime fields, so these columns must not
        /// hold NULL for rows read through this class.
        /// </summary>
        [Column] public DateTime ValidTime;
        [Column] public DateTime DisabledTime;
    }
}
