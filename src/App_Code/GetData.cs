/*
 * Runs SQL text through OLE DB connections obtained from Conn and returns the results as a scalar,
 * a DataSet, a DataTable, an open reader, or one page from the PageView stored procedure. Each
 * method opens a connection through Conn before it executes. The methods that return disconnected
 * data close the connection before a normal return. The reader methods leave it open because the
 * returned OleDbDataReader still reads from it.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Linq;
using System.Linq;

public class GetData
{
    #region 通过OleDbCommand获取查询的结果
    /// <summary>
    /// Builds "select FieldName from TableName [where WhereStr]" by joining strings. For example,
    /// ("T", "Name", "ID=1") gives "select Name from T where ID=1". FieldName may name several
    /// columns, but only one value comes back.
    /// </summary>
    public object GetOneData(string TableName, string FieldName, string WhereStr)
    {
        Conn.Open();
        string SqlStr = "";
        // A null or empty WhereStr drops the where clause, so the query runs over the whole table.
        if (!string.IsNullOrEmpty(WhereStr))
        {
            SqlStr = "select " + FieldName + " from " + TableName + " where " + WhereStr;
        }
        else
        {
            SqlStr = "select " + FieldName + " from " + TableName;
        }
        OleDbCommand cmd = new OleDbCommand(SqlStr, Conn.conn);
        // ExecuteScalar returns the first column of the first row and ignores the rest. It returns
        // null when no row matches, and DBNull when that cell is NULL.
        object Result = cmd.ExecuteScalar();
        Conn.Close();
        return Result;
    }
    #endregion

    #region 函数说明:根据传入的SqlStr参数取出数据集(数据集)
    public System.Data.DataSet GetDataSet(string Sqlstr)
    {
        System.Data.DataSet myDataSet = new System.Data.DataSet();
        Conn.Open();
        // Fill runs the query and buffers every row into the DataSet, so the result stays usable
        // after Conn.Close.
        System.Data.OleDb.OleDbDataAdapter Adap1 = new System.Data.OleDb.OleDbDataAdapter(Sqlstr, Conn.conn);
        Adap1.Fill(myDataSet);
        Adap1.Dispose();
        Conn.Close();
        return myDataSet;
    }
    #endregion

    #region 函数说明:根据传入的Sql语句生成读取列表
    public OleDbDataReader GetDataReader(string SqlStr)
    {
        // The connection is not closed here because the reader is still streaming from it after
        // return.
        Conn.Open();
        OleDbCommand dr1 = new OleDbCommand(SqlStr, Conn.conn);
        return dr1.ExecuteReader();
    }

    /// <summary>
    /// Only the presence of the bool selects this overload; its value is never read. The command
    /// runs on connJalsalia, opened through OpenJalsalia, instead of conn.
    /// </summary>
    public OleDbDataReader GetDataReader(string SqlStr, bool IsJalsalia)
    {
        Conn.OpenJalsalia();
        OleDbCommand dr1 = new OleDbCommand(SqlStr, Conn.connJalsalia);
        return dr1.ExecuteReader();
    }


    #endregion

    #region 函数说明:根据传入的Sql语句生成DataTable

    /// <summary>
    /// 函数说明:根据传入的Sql语句生成DataTable
    /// </summary>
    public System.Data.DataTable GetDataTable(string SqlStr)
    {
        System.Data.DataTable myTable = new System.Data.DataTable();
        Conn.Open();
        System.Data.OleDb.OleDbDataAdapter Adap1 = new System.Data.OleDb.OleDbDataAdapter(SqlStr, Conn.conn);
        Adap1.Fill(myTable);
        Conn.Close();
        return myTable;
    }
    #endregion

    #region 函数说明:根据分页存储过程取出数据集
    /// <summary>
    /// Asks the PageView stored procedure for page PageNumber of PageSize rows from TableName. The
    /// procedure receives the key, shown and order fields plus a where clause as parameters, not as
    /// concatenated SQL.
    /// </summary>
    public DataSet GetPageDataset(string TableName, string FieldKey, int PageNumber, int PageSize, string FieldShow, string FieldOrder, string WhereStr)
    {

        OleDbCommand objCmd = new OleDbCommand("PageView", Conn.conn);
        objCmd.CommandType = CommandType.StoredProcedure;

        OleDbParameter parmTableName = new OleDbParameter("@tbname", SqlDbType.VarChar);//表名
        parmTableName.Value = TableName;
        objCmd.Parameters.Add(parmTableName);
        OleDbParameter parmFieldKey = new OleDbParameter("@FieldKey", SqlDbType.VarChar);//表中主键字段名称
        parmFieldKey.Value = FieldKey;
        objCmd.Parameters.Add(parmFieldKey);
        OleDbParameter parmPageCurrent = new OleDbParameter("@PageCurrent", SqlDbType.Int);//当前显示页数
        parmPageCurrent.Value = PageNumber;
        objCmd.Parameters.Add(parmPageCurrent);
        OleDbParameter parmPageSize = new OleDbParameter("@PageSize", SqlDbType.Int);//每页显示记录数
        parmPageSize.Value = PageSize;
        objCmd.Parameters.Add(parmPageSize);
        OleDbParameter parmFieldShow = new OleDbParameter("@FieldShow", SqlDbType.VarChar);//以逗号为分隔的显示字段名称
        parmFieldShow.Value = FieldShow;
        objCmd.Parameters.Add(parmFieldShow);
        OleDbParameter parmFieldOrder = new OleDbParameter("@FieldOrder", SqlDbType.VarChar);//以逗号为分隔的排序字段名称
        parmFieldOrder.Value = FieldOrder;
        objCmd.Parameters.Add(parmFieldOrder);
        OleDbParameter parmWhereStr = new OleDbParameter("@Where", SqlDbType.VarChar);//查询条件[用于表的连接]
        parmWhereStr.Value = WhereStr;
        objCmd.Parameters.Add(parmWhereStr);
        // The connection is opened only after every parameter is attached, just before Fill runs
        // the procedure.
        Conn.Open();

        System.Data.DataSet ds = new System.Data.DataSet();

        OleDbDataAdapter adp = new OleDbDataAdapter();
        adp.SelectCommand = objCmd;

        try
        {
            adp.Fill(ds);
        }
        catch (Exception)
        {
            // A bare throw rethrows the original exception with its stack intact. The finally
            // block still closes the connection first.
            throw;
        }
        finally
        {
            Conn.Close();
        }

        return ds;
    }
    #endregion

}
