// Stand-in for the ADO COM interop assembly (ADODB): the connection, opened over System.Data.SqlClient
// on the OLE DB connection string the site keeps (Provider=SQLOLEDB;Data Source=...;Initial Catalog=...).
namespace ADODB
{
    using System.Data.Common;
    using System.Data.SqlClient;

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
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnectionString;
            builder.Remove("Provider");
            _SqlConnection = new SqlConnection(builder.ConnectionString);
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
