// 替代品：System.Data.OleDb（Windows 的 OLE DB，本机没有；Mono 的 OleDb 未实现）：连接。站点保存的 OLE DB 连接字符串
// （Provider=sqloledb;Data Source=...;Initial Catalog=...）去掉 Provider 后交给 System.Data.SqlClient 打开。
// 这些文件编译进站点的程序集（src/Site.csproj），其类型优先于 System.Data 中的同名类型。
namespace System.Data.OleDb
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;

    public sealed class OleDbConnection : DbConnection
    {
        internal SqlConnection _SqlConnection = new SqlConnection();
        internal SqlDataReader _Reader; // 本连接上最近打开的读取器
        internal List<SqlDataReader> _Readers = new List<SqlDataReader>(); // 经本连接打开的读取器，另开连接上的也在内

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        private string _ConnectionString;
        /// <summary>
        /// 连接字符串（OLE DB 形式）
        /// </summary>
        public override string ConnectionString
        {
            get { return _ConnectionString; }
            set
            {
                _ConnectionString = value;
                _SqlConnection.ConnectionString = Regex.Replace(value ?? "", @"\bProvider\s*=[^;]*;?", "", RegexOptions.IgnoreCase);
            }
        }

        public override string Database { get { return _SqlConnection.Database; } }
        public override string DataSource { get { return _SqlConnection.DataSource; } }
        public override string ServerVersion { get { return _SqlConnection.ServerVersion; } }
        public override ConnectionState State { get { return _SqlConnection.State; } }
        public override void ChangeDatabase(string databaseName) { _SqlConnection.ChangeDatabase(databaseName); }
        public override void Open() { _SqlConnection.Open(); }
        /// <summary>
        /// 同 OLE DB：关闭连接时一并关闭经它打开而未关闭的读取器（另开的连接随之关闭）
        /// </summary>
        public override void Close()
        {
            _Readers.ForEach(r => r.Close());
            _Readers.Clear();
            _SqlConnection.Close();
        }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }  // 同 OLE DB：释放即关闭
        /// <summary>
        /// Returns a SqlTransaction bound to the inner SqlConnection, not an OleDbTransaction as
        /// System.Data.OleDb does.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return _SqlConnection.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }
    }

    /// <summary>
    /// OLE DB 连接字符串的各项
    /// </summary>
    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Provider
        {
            get { object value; return TryGetValue("Provider", out value) ? (string)value : ""; }
        }
    }
}
