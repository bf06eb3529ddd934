// 替代品：ADO 的 COM 互操作程序集（ADODB）：记录集，基于 System.Data.SqlClient。
// Open 读出 SELECT 的各行（键集游标与静态游标相同）；带字段列表与值的 AddNew、Update 以及 Delete
// 立即写入表，同 ADO 的立即更新模式。当前记录按服务器标明的自增列重新找到，否则按读出时的
// 全部值（开放式锁定）。
namespace ADODB
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text.RegularExpressions;

    public interface _Recordset
    {
        Fields Fields { get; }
        int RecordCount { get; }
        void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options);
        void AddNew(object FieldList, object Values);
        void Update(object Fields, object Values);
        void Delete(AffectEnum AffectRecords);
        void Close();
    }

    public class Recordset : _Recordset
    {
        private Connection _ActiveConnection;
        private string _Table;
        internal List<object[]> _Rows;
        internal int _Position;

        private Fields _Fields;
        public Fields Fields
        {
            get { return _Fields; }
        }

        /// <summary>
        /// Always the number of rows read in this stub, unlike ADO, which gives -1 for a
        /// forward-only cursor.
        /// </summary>
        public int RecordCount
        {
            get { return _Rows.Count; }
        }

        public bool EOF
        {
            get { return _Position >= _Rows.Count; }
        }

        /// <summary>
        /// Source is taken only as SQL text, and the cursor type, lock type and options are ignored
        /// here. ADO can also open a table name or other sources chosen through Options.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            _ActiveConnection = (Connection)ActiveConnection;
            _Table = Regex.Match((string)Source, @"\sfrom\s+([^\s,;]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            _Rows = new List<object[]>();
            _Position = 0;
            using (SqlCommand command = new SqlCommand((string)Source, _ActiveConnection._SqlConnection))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                _Fields = new Fields(this, reader);
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    _Rows.Add(values);
                }
            }
        }

        /// <summary>
        /// 插入一条记录并使之成为当前记录；自增字段取回新值（服务器标明的自增字段，
        /// 否则为插入时未给值的第一个整数字段）
        /// </summary>
        public void AddNew(object FieldList, object Values)
        {
            object[] names = (object[])FieldList;
            object[] row = Enumerable.Repeat((object)DBNull.Value, _Fields.Count).ToArray();
            using (SqlCommand command = CreateCommand(names, (object[])Values, row))
            {
                command.CommandText = "insert into " + _Table + " (" + string.Join(", ", names.Select(p => "[" + p + "]")) + ") values (" + string.Join(", ", names.Select((p, i) => "@p" + i)) + "); select scope_identity()";
                object identity = command.ExecuteScalar();
                Field field = _Fields._Items.FirstOrDefault(p => p._IsIdentity)
                    ?? _Fields._Items.FirstOrDefault(p => Type.GetTypeCode(p._Type) >= TypeCode.SByte && Type.GetTypeCode(p._Type) <= TypeCode.UInt64 && !names.Any(n => string.Equals(Convert.ToString(n), p.Name, StringComparison.OrdinalIgnoreCase)));
                if (field != null && identity != DBNull.Value)
                    row[field._Ordinal] = Convert.ChangeType(identity, field._Type);
            }
            _Rows.Add(row);
            _Position = _Rows.Count - 1;
        }

        /// <summary>
        /// 修改当前记录的给定字段
        /// </summary>
        public void Update(object Fields, object Values)
        {
            object[] names = (object[])Fields;
            object[] row = (object[])_Rows[_Position].Clone();
            using (SqlCommand command = CreateCommand(names, (object[])Values, row))
            {
                command.CommandText = "update " + _Table + " set " + string.Join(", ", names.Select((p, i) => "[" + p + "] = @p" + i)) + Where(command);
                if (command.ExecuteNonQuery() == 0)
                    throw new InvalidOperationException("Row cannot be located for updating. Some values may have been changed since it was last read.");
            }
            _Rows[_Position] = row;
        }

        /// <summary>
        /// 删除当前记录
        /// </summary>
        public void Delete(AffectEnum AffectRecords)
        {
            using (SqlCommand command = _ActiveConnection._SqlConnection.CreateCommand())
            {
                command.CommandText = "delete from " + _Table + Where(command);
                if (command.ExecuteNonQuery() == 0)
                    throw new InvalidOperationException("Row cannot be located for updating. Some values may have been changed since it was last read.");
            }
        }

        public void Close()
        {
            if (_Rows == null)
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            _Rows = null;
        }

        /// <summary>
        /// 建立带参数 @p0... 的命令，参数值按字段类型转换并记入 row
        /// </summary>
        private SqlCommand CreateCommand(object[] names, object[] values, object[] row)
        {
            SqlCommand command = _ActiveConnection._SqlConnection.CreateCommand();
            for (int i = 0; i < names.Length; i++)
            {
                Field field = _Fields[names[i]];
                row[field._Ordinal] = field.ConvertValue(values[i]);
                command.Parameters.AddWithValue("@p" + i, row[field._Ordinal]);
            }
            return command;
        }

        /// <summary>
        /// 当前记录的条件：有自增字段按自增字段，否则按读出时的全部字段值
        /// </summary>
        private string Where(SqlCommand command)
        {
            object[] row = _Rows[_Position];
            List<Field> keys = _Fields._Items.Where(p => p._IsIdentity).ToList();
            if (keys.Count == 0)
                keys = _Fields._Items;
            List<string> conditions = new List<string>();
            foreach (Field field in keys)
            {
                if (row[field._Ordinal] == DBNull.Value)
                {
                    conditions.Add("[" + field.Name + "] is null");
                }
                else
                {
                    command.Parameters.AddWithValue("@w" + field._Ordinal, row[field._Ordinal]);
                    conditions.Add("[" + field.Name + "] = @w" + field._Ordinal);
                }
            }
            return " where " + string.Join(" and ", conditions);
        }
    }

    public class RecordsetClass : Recordset
    {
    }
}
