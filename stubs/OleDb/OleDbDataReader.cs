// 替代品：System.Data.OleDb（Windows 的 OLE DB，本机没有）：数据读取器，读 SqlClient 执行命令得到的行。
namespace System.Data.OleDb
{
    using System.Data.SqlClient;

    /// <summary>
    /// Not a DbDataReader here, so DataTable.Load and typed getters are unavailable.
    /// </summary>
    public sealed class OleDbDataReader : IDisposable
    {
        private SqlDataReader _Reader;

        internal OleDbDataReader(SqlDataReader reader)
        {
            _Reader = reader;
        }

        public bool HasRows { get { return _Reader.HasRows; } }
        public object this[string name] { get { return _Reader[name]; } }
        public bool Read() { return _Reader.Read(); }
        public void Close() { _Reader.Close(); }
        public void Dispose() { _Reader.Dispose(); }
    }
}
