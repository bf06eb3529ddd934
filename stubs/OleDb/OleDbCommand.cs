// 替代品：System.Data.OleDb（Windows 的 OLE DB，本机没有）：命令与参数。命令在执行时交给 System.Data.SqlClient：
// OLE DB 的位置标记 ? 依次换成 @p1、@p2……并按参数的次序绑定；没有 ? 的命令照参数名（@x）传，与 SqlClient 相同。
namespace System.Data.OleDb
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;

    public sealed class OleDbCommand : DbCommand
    {
        private OleDbParameterCollection _Parameters = new OleDbParameterCollection();

        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        /// <summary>
        /// Defaults to false, where OleDbCommand defaults to true.
        /// </summary>
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        public new OleDbParameterCollection Parameters { get { return _Parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _Parameters; } }
        protected override DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Cancel and Prepare do nothing here, while OleDbCommand passes both on to the OLE DB
        /// provider.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        public new OleDbDataReader ExecuteReader() { return new OleDbDataReader((SqlDataReader)ExecuteDbDataReader(CommandBehavior.Default)); }
        public override int ExecuteNonQuery() { SqlCommand command = SqlCommand(); try { return command.ExecuteNonQuery(); } finally { Release(command); } }
        public override object ExecuteScalar() { SqlCommand command = SqlCommand(); try { return command.ExecuteScalar(); } finally { Release(command); } }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            SqlCommand command = SqlCommand();
            SqlDataReader reader;
            if (command.Connection != Connection._SqlConnection)
            {
                reader = command.ExecuteReader(behavior | CommandBehavior.CloseConnection);
            }
            else
            {
                reader = Connection._Reader = command.ExecuteReader(behavior);
            }
            Connection._Readers.RemoveAll(r => r.IsClosed);
            Connection._Readers.Add(reader);
            return reader;
        }

        /// <summary>
        /// 交给 SqlClient 执行的命令（字符串常量与 [名称] 中的 ? 不是标记）。连接上已有未关闭的读取器时，
        /// 同 SQL Server 的 OLE DB 提供程序，命令在另开的一个连接上执行
        /// </summary>
        private SqlCommand SqlCommand()
        {
            int n = 0;
            string text = Regex.Replace(CommandText, @"'(?:[^']|'')*'|\[[^\]]*\]|\?", m => m.Value == "?" ? "@p" + ++n : m.Value);
            // With no Connection set, this throws NullReferenceException, whereas OleDbCommand
            // throws InvalidOperationException saying the connection has not been initialized.
            SqlConnection connection = Connection._SqlConnection;
            if (Connection._Reader != null && !Connection._Reader.IsClosed)
            {
                connection = new OleDbConnection(Connection.ConnectionString)._SqlConnection;
                connection.Open();
            }
            SqlCommand command = new SqlCommand(text, connection, (SqlTransaction)Transaction);
            command.CommandType = CommandType;
            command.CommandTimeout = CommandTimeout;
            for (int i = 0; i < _Parameters.Count; i++)
                command.Parameters.AddWithValue(i < n ? "@p" + (i + 1) : _Parameters[i].ParameterName, _Parameters[i].Value ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// 另开的连接用完即关
        /// </summary>
        private void Release(SqlCommand command)
        {
            if (command.Connection != Connection._SqlConnection) command.Connection.Close();
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter()
        {
        }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        /// <summary>
        /// Independent of DbType here, whereas in OleDb setting either one sets the other.
        /// </summary>
        public OleDbType OleDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private List<OleDbParameter> _Items = new List<OleDbParameter>();

        public new OleDbParameter this[int index] { get { return _Items[index]; } }
        public OleDbParameter Add(OleDbParameter value) { _Items.Add(value); return value; }
        public OleDbParameter AddWithValue(string parameterName, object value) { return Add(new OleDbParameter(parameterName, value)); }

        public override int Count { get { return _Items.Count; } }
        public override object SyncRoot { get { return ((ICollection)_Items).SyncRoot; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override int Add(object value) { Add((OleDbParameter)value); return _Items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { _Items.Clear(); }
        public override bool Contains(object value) { return _Items.Contains(value as OleDbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_Items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return _Items.GetEnumerator(); }
        public override int IndexOf(object value) { return _Items.IndexOf(value as OleDbParameter); }
        /// <summary>
        /// Matches names exactly, and a missing name gives -1, so name lookups and RemoveAt throw
        /// ArgumentOutOfRangeException. The library also tries a case-insensitive match and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override int IndexOf(string parameterName) { return _Items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { _Items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { _Items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { _Items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return _Items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _Items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _Items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { SetParameter(IndexOf(parameterName), value); }
    }

    /// <summary>
    /// 参数的 OLE DB 类型（站点用到的几项，取 OLE DB 的 DBTYPE 值）
    /// </summary>
    public enum OleDbType
    {
        Integer = 3,
        Double = 5,
        DBTimeStamp = 135,
        VarChar = 200
    }
}
