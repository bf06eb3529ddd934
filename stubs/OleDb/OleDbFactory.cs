// 替代品：System.Data.OleDb（Windows 的 OLE DB，本机没有）：提供程序工厂。Dao 按 OLE DB 连接字符串的 providerName 向
// DbProviderFactories 取工厂：Web.config 把这里的工厂登记为 OleDbStandIn（Mono 自己占着 System.Data.OleDb 这个名字），建出本替身的连接与命令。
namespace System.Data.OleDb
{
    using System.Data.Common;

    public sealed class OleDbFactory : DbProviderFactory
    {
        public static readonly OleDbFactory Instance = new OleDbFactory();

        private OleDbFactory()
        {
        }

        public override DbConnection CreateConnection() { return new OleDbConnection(); }
        public override DbCommand CreateCommand() { return new OleDbCommand(); }
    }
}
