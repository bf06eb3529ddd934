/*
 * Runs raw SQL against SQL Server, either returning a DataView or just executing the statement. A
 * DBCommon either holds one SqlConnection, built from a given connection string or from
 * configuration, or holds none, as the shared Instance does. With no held connection, each call
 * opens and disposes its own connection from the JALSALIAApplicationConnectionString entry. On
 * both paths the connection is closed again when a call ends.
 */
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace JALSALIA.Extensions
{
    public class DBCommon
    {

        /// <summary>
        /// Created lazily on the first Instance access, with a null connection.
        /// </summary>
        private static DBCommon _instance = null;

        private SqlConnection _conn = null;

        /// <summary>
        /// 创建一个新的实体
        /// </summary>
        /// <param name="objConn"></param>
        private DBCommon(SqlConnection objConn)
        {
            _conn = objConn;
        }

        public DBCommon()
        {
            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString);
        }
        public DBCommon(string strConnectionString)
        {
            _conn = new SqlConnection(strConnectionString);
        }
        /// <summary>
        /// 共享使用的实体
        /// </summary>
        public static DBCommon Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The explicit null cast selects the private constructor, which sends every
                    // call on the shared instance down the per-call connection path.
                    _instance = new DBCommon((SqlConnection)null);
                }
                return _instance;
            }
        }


        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public DataView GetResultViewBySql(string strSQL)
        {
            SqlDataAdapter myAdp;
            // SqlDataAdapter.Fill opens a closed connection and closes it again, so no explicit
            // Open is needed. The returned DataView holds in-memory data and stays usable after
            // the using block disposes the connection.
            if (_conn == null)
            {
                using (SqlConnection objConn = new SqlConnection (ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
                {
                    myAdp = new SqlDataAdapter(strSQL, objConn);
                    DataSet Pds = new DataSet();
                    myAdp.Fill(Pds, "maintable");
                    return Pds.Tables["maintable"].DefaultView;
                }
            }
            else
            {
                myAdp = new SqlDataAdapter(strSQL, this._conn);
                DataSet Pds = new DataSet();
                myAdp.Fill(Pds, "maintable");
                return Pds.Tables["maintable"].DefaultView;
            }

        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="strSQL"></param>
        public void exeSQL(string strSQL)
        {
            SqlCommand Pemd;
            if (_conn == null)
            {
                using (SqlConnection objConn = new SqlConnection (ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
                {
                    Pemd = new SqlCommand(strSQL, objConn);
                    // A CommandTimeout of 0 lets the statement run with no time limit.
                    Pemd.CommandTimeout = 0;
                    try
                    {
                        if (objConn.State != ConnectionState.Open)
                        {
                            objConn.Open();
                        }
                        Pemd.ExecuteNonQuery();
                    }
                    finally
                    {
                        objConn.Close();
                    }
                }
            }
            else
            {
                Pemd = new SqlCommand(strSQL, _conn);
                try
                {
                    // The held connection is opened on demand and closed in finally, so it is not
                    // left open between calls, even when the command throws.
                    if (_conn.State != ConnectionState.Open)
                    {
                        _conn.Open();
                    }
                    Pemd.CommandTimeout = 0;
                    Pemd.ExecuteNonQuery();
                }
                finally
                {
                    _conn.Close();
                }
            }
        }

    }



}
