// Stand-in for the ADO COM interop assembly (ADODB): the connection, opened over System.Data.SqlClient
// on the OLE DB connection string the site keeps (Provider=SQLOLEDB;Data Source=...;Initial Catalog=...).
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
