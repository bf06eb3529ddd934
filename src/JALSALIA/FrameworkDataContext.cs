/*
 * A LINQ to SQL context on the application connection string, the same one MembersDataContext
 * uses.
 */
using System.Configuration;
using System.Data.Linq;

namespace JALSALIA
{
    /// <summary>
    /// 框架服务（事件日志、数据字典、程序库、日历）所用的应用数据库上下文。
    /// </summary>
    internal class FrameworkDataContext : DataContext
    {
        /// <summary>
        /// A missing connection string entry makes this throw when ConnectionString is read.
        /// </summary>
        public FrameworkDataContext() :
            base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString)
        {
        }
    }
}
