/*
 * Keeps two shared static OleDb connections built from configuration, with Open and Close helpers
 * that check state first. It also has two execute methods that each use their own short-lived
 * connection rather than the shared ones.
 */
using System.Data.OleDb;
using System.Configuration;

public class Conn
{
    /// <summary>
    /// Static fields are created once per application domain and shared by every caller. The second
    /// string gets an OLE DB provider keyword prepended to the configured value.
    /// </summary>
    public static OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString(OleDb)"].ToString());
    public static OleDbConnection connJalsalia = new OleDbConnection("provider=sqloledb;" + ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ToString());

    public Conn()
    {
    }

    /// <summary>
    /// 打开连接
    /// </summary>
    public static void Open()
    {
        // Open is called only when the state is not already Open, so repeated calls do not reopen.
        if (conn.State != System.Data.ConnectionState.Open)
        {
            conn.Open();
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public static void Close()
    {
        if (conn.State != System.Data.ConnectionState.Closed)
        {
            conn.Close();
        }
    }

    /// <summary>
    /// 打开连接
    /// </summary>
    public static void OpenJalsalia()
    {
        if (connJalsalia.State != System.Data.ConnectionState.Open)
        {
            connJalsalia.Open();
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public static void CloseJalsalia()
    {
        if (connJalsalia.State != System.Data.ConnectionState.Closed)
        {
            connJalsalia.Close();
        }
    }

    /// <summary>
    /// 基模执行SQL命令
    /// </summary>
    /// <returns>受影响记录数</returns>
    public static int ExecuteSql(string SqlStr)
    {
        // A fresh connection is opened and disposed per call, even if the command throws; the
        // result is the ExecuteNonQuery count of affected rows.
        using (OleDbConnection c = new OleDbConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString(OleDb)"].ToString()))
        {
            c.Open();
            OleDbCommand cmd = new OleDbCommand(SqlStr, c);
            int value = cmd.ExecuteNonQuery();
            return value;
        }
    }

    /// <summary>
    /// Eiis执行SQL命令
    /// </summary>
    /// <returns>受影响记录数</returns>
    public static int ExecuteSqlJalsalia(string SqlStr)
    {
        // This works like ExecuteSql but on the second connection string, with the same provider
        // prefix as connJalsalia.
        using (OleDbConnection c = new OleDbConnection("provider=sqloledb;" + ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ToString()))
        {
            c.Open();
            OleDbCommand cmd = new OleDbCommand(SqlStr, c);
            int value = cmd.ExecuteNonQuery();
            return value;
        }
    }
}
