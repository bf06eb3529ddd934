/*
 * Provides a LINQ to SQL context over three approval tables, flow_audt_process, flow_audt_item and
 * audt_item. The context is mapped by attributes on those classes and connects through the
 * JALSALIAApplicationConnectionString entry of the configuration file.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Applications.Evaluation
{
    /// <summary>
    /// 审批进度监控（超时预警作业）的数据上下文
    /// </summary>
    [Database(Name = "JALSALIAApplication")]
    public class MonitorTaskDataClassesDataContext : DataContext
    {
        /// <summary>
        /// Every instance of this context shares the one attribute mapping source.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        public MonitorTaskDataClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<flow_audt_process> flow_audt_process { get { return this.GetTable<flow_audt_process>(); } }

        public Table<flow_audt_item> flow_audt_item { get { return this.GetTable<flow_audt_item>(); } }

        public Table<audt_item> audt_item { get { return this.GetTable<audt_item>(); } }
    }
}
