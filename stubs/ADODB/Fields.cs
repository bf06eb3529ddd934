// 替代品：ADO 的 COM 互操作程序集（ADODB）：记录集的字段，即 SELECT 返回的列。
namespace ADODB
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    public class Fields
    {
        internal List<Field> _Items = new List<Field>();

        internal Fields(Recordset recordset, SqlDataReader reader)
        {
            foreach (DataRow column in reader.GetSchemaTable().Rows)
            {
                _Items.Add(new Field(recordset, _Items.Count, (string)column["ColumnName"], (Type)column["DataType"], true.Equals(column["IsAutoIncrement"])));
            }
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        /// <summary>
        /// 按序号或字段名（不分大小写）取字段
        /// </summary>
        public Field this[object Index]
        {
            get
            {
                if (Index is int)
                    return _Items[(int)Index];
                Field field = _Items.FirstOrDefault(p => string.Equals(p.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase));
                if (field == null)
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return field;
            }
        }
    }

    public class Field
    {
        private Recordset _Recordset;
        internal int _Ordinal;
        internal Type _Type;
        internal bool _IsIdentity;

        internal Field(Recordset recordset, int ordinal, string name, Type type, bool isIdentity)
        {
            _Recordset = recordset;
            _Ordinal = ordinal;
            _Name = name;
            _Type = type;
            _IsIdentity = isIdentity;
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// 当前记录中该字段的值
        /// </summary>
        public object Value
        {
            // Read-only in this stub, unlike ADO, where Value can also be set.
            get { return _Recordset._Rows[_Recordset._Position][_Ordinal]; }
        }

        /// <summary>
        /// 把调用方给出的值转换为字段的类型（如 "{guid}" 字符串转为 Guid），空值为 DBNull
        /// </summary>
        internal object ConvertValue(object value)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;
            if (_Type == typeof(Guid))
                return new Guid(value.ToString());
            return Convert.ChangeType(value, _Type);
        }
    }
}
