/*
 * Runs SQL through ADO.NET provider factories chosen by name from the application's connection
 * strings. The factory is resolved from the entry's provider name, and a command is built on an
 * unopened connection. The select helper then opens that connection, loads the rows into a
 * DataTable, and lets closing the reader close the connection.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Configuration;

namespace PlatformApplications.PageDesigner
{
    /// <summary>
    /// 数据访问类Dao。
    /// </summary>
    public class Dao
    {
        public Dao()
        {
        }

        /// <summary>
        /// 工厂方法
        /// </summary>
        /// <returns></returns>
        private static DbProviderFactory Factory(string connStringName)
        {
            // If no connection string of that name is configured, the indexer returns null and
            // reading ProviderName throws.
            DbProviderFactory df = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings[connStringName].ProviderName);
            return df;
        }

        /// <summary>
        /// CreateDbCommand
        /// </summary>
        /// <param name="connStringName"></param>
        /// <returns></returns>
        public static DbCommand CreateDbCommand(string connStringName)
        {
            DbProviderFactory dbF = Factory(connStringName);
            DbConnection dbC = dbF.CreateConnection();
            dbC.ConnectionString = ConfigurationManager.ConnectionStrings[connStringName].ConnectionString;
            DbCommand cmd = dbF.CreateCommand();              //工厂方法创建命令对象
            // The connection is returned closed; whoever uses the command must open it before
            // executing and close it afterwards.
            cmd.Connection = dbC;
            return cmd;
        }

        /// <summary>
        /// 执行一条SELECT语句，返回结果集
        /// </summary>
        /// <param name="selectSql">SELECT语句</param>
        /// <param name="connStringName">链接字符串名称</param>
        /// <param name="tableName">创建的数据表名称</param>
        /// <param name="prams"></param>
        /// <returns></returns>
        public static DataTable ExecSelelctQuery(string sql, string connStringName, string tableName, params DbParameter[] prams)
        {
            DataTable dt;
            try
            {
                DbCommand cmd = CreateDbCommand(connStringName);
                cmd.CommandText = sql;
                // A params array is empty when no parameters are passed, but it is null if a
                // caller passes null explicitly.
                if (prams != null)
                {
                    foreach (DbParameter parameter in prams)
                        cmd.Parameters.Add(parameter);
                }
                cmd.Connection.Open();
                // CloseConnection ties the connection's lifetime to the reader, so reader.Close()
                // below also closes the connection.
                DbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // A null or empty name leaves the table with DataTable's default name.
                if (!string.IsNullOrEmpty(tableName))
                    dt = new DataTable(tableName);
                else
                    dt = new DataTable();
                dt.Load(reader);
                reader.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }
    }
}
