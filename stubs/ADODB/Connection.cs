// 替代品：ADO 的 COM 互操作程序集（ADODB）：连接，按站点保存的 OLE DB 连接字符串
// （Provider=sqloledb;Data Source=...;Initial Catalog=...）经 System.Data.SqlClient 打开。
namespace ADODB
{
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;

    public class Connection
    {
        internal SqlConnection _SqlConnection;

        private string _ConnectionString;
        /// <summary>
        /// 连接字符串（打开时给出的 OLE DB 形式）
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
        }

        /// <summary>
        /// UserID, Password and Options are ignored in this stub, unlike ADO, which uses the given
        /// user name and password.
        /// </summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            _SqlConnection = new SqlConnection(Regex.Replace(ConnectionString, @"\bProvider\s*=[^;]*;?", "", RegexOptions.IgnoreCase));
            _SqlConnection.Open();
            _ConnectionString = ConnectionString;
        }

        public void Close()
        {
            _SqlConnection.Close();
        }
    }

    public class ConnectionClass : Connection
    {
    }
}
