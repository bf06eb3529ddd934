/*
 * Holds the name, OLE DB type and value of one record field. All three are set only through the
 * constructors and are read-only afterwards.
 */
using System;
using System.Data.OleDb;

namespace Applications.Examine
{
    /// <summary>
    /// ADO记录集中的字段
    /// </summary>
    public class DataItem
    {
        private string _name;
        private OleDbType _type;

        private object _value;

        /// <summary>
        /// This overload leaves _type at the enum's default value, so Type carries no real type
        /// information here.
        /// </summary>
        public DataItem(string Name, object Value)
        {
            _name = Name;
            _value = Value;
        }

        public DataItem(string Name, OleDbType Type, object Value)
        {
            _name = Name;
            _type = Type;
            _value = Value;
        }

        /// <summary>
        /// 获取字段名
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// 获取字段类型
        /// </summary>
        public OleDbType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        public object Value
        {
            get { return _value; }
        }
    }
}
