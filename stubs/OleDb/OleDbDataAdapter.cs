// 替代品：System.Data.OleDb（Windows 的 OLE DB，本机没有）：数据适配器与命令生成器。Fill、FillSchema、Update 由
// System.Data.Common 的 DbDataAdapter 完成；OleDbCommandBuilder 由 DbCommandBuilder 按 SELECT 的键信息
// （SqlClient 以 CommandBehavior.KeyInfo 读出的表名与键列）写出单表的 INSERT/UPDATE/DELETE，参数标记为 ?。
namespace System.Data.OleDb
{
    using System.Data.Common;

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
            : this(new OleDbCommand(selectCommandText, selectConnection))
        {
        }

        public new OleDbCommand SelectCommand
        {
            get { return (OleDbCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OleDbCommand InsertCommand
        {
            get { return (OleDbCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        /// <summary>
        /// 更新每一行之前（命令生成器在此补上缺少的命令）
        /// </summary>
        internal event EventHandler<RowUpdatingEventArgs> RowUpdating;

        /// <summary>
        /// The event is internal and carries plain RowUpdatingEventArgs, so callers cannot
        /// subscribe to it as they can to OleDbDataAdapter's public RowUpdating.
        /// </summary>
        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            if (RowUpdating != null)
                RowUpdating(this, value);
        }
    }

    public sealed class OleDbCommandBuilder : DbCommandBuilder
    {
        public OleDbCommandBuilder(OleDbDataAdapter adapter)
        {
            DataAdapter = adapter;
        }

        /// <summary>
        /// Generated parameters get no type, precision or scale here, whereas OleDbCommandBuilder
        /// sets these from the schema row.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) { return "p" + parameterOrdinal; }
        protected override string GetParameterName(string parameterName) { return parameterName; }
        protected override string GetParameterPlaceholder(int parameterOrdinal) { return "?"; }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            if (adapter == DataAdapter)
                ((OleDbDataAdapter)adapter).RowUpdating -= OnRowUpdating;
            else
                ((OleDbDataAdapter)adapter).RowUpdating += OnRowUpdating;
        }

        private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
