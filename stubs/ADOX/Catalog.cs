// 替代品：ADO Ext. 的 COM 互操作程序集（ADOX）：ADODB 连接所打开的数据库的目录，以站点读取的为限
// （表、表中的列、列的说明）。列经该表上的 ADODB 记录集读出。
// 这里的数据库不保存列说明，
// 因此 "Description" 为空。
namespace ADOX
{
    using System;
    using System.Collections.Generic;

    public class Catalog
    {
        private ADODB.Connection _ActiveConnection;
        public object ActiveConnection
        {
            // Only an ADODB.Connection is taken here. A connection string, which ADOX's
            // ActiveConnection also accepts, throws InvalidCastException.
            set { _ActiveConnection = (ADODB.Connection)value; }
        }

        public Collection<Table> Tables
        {
            get { return new Collection<Table>(p => new Table(_ActiveConnection, p)); }
        }
    }

    /// <summary>
    /// 按名称（不分大小写）取项的集合：Tables、Columns、Properties；没有该项时出错
    /// </summary>
    public class Collection<T>
    {
        private Func<string, T> _Item;

        internal Collection(Func<string, T> item)
        {
            _Item = item;
        }

        public T this[object Item]
        {
            // Numbers become names here, so Tables[0] looks for a table called "0" rather than the
            // first item as in ADOX.
            get { return _Item(Convert.ToString(Item)); }
        }
    }

    public class Table
    {
        private ADODB.Fields _Fields;

        internal Table(ADODB.Connection connection, string name)
        {
            ADODB.Recordset recordset = new ADODB.Recordset();
            recordset.Open("select * from [" + name + "] where 1 = 2", connection, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
            _Fields = recordset.Fields;
            recordset.Close();
        }

        public Collection<Column> Columns
        {
            get
            {
                return new Collection<Column>(p =>
                {
                    ADODB.Field field = _Fields[p];
                    return new Column();
                });
            }
        }
    }

    public class Column
    {
        private Dictionary<string, Property> _Properties = new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);

        internal Column()
        {
            _Properties.Add("Description", new Property());
        }

        public Collection<Property> Properties
        {
            get { return new Collection<Property>(p => _Properties[p]); }
        }
    }

    public class Property
    {
        public object Value { get; private set; }
    }
}
