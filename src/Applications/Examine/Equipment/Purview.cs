/*
 * Adds, deletes and updates rows of app_assets_purview by building SQL text and passing it to
 * Conn.ExecuteSql, and each method returns whatever that call returns.
 */
using System;
using System.Data.SqlClient;

public class Purview
{
	public Purview()
	{
	}
    /// <summary>
    /// 增加管理权限
    /// </summary>
    public int AddNew(string UserId,string Dept,string Purview)
    {
        string sql = "insert into app_assets_purview(userid,managedept,purview) values('" + Quote(UserId) + "','" + Quote(Dept) + "','" + Quote(Purview) + "')";
        return Conn.ExecuteSql(sql);
    }
    /// <summary>
    /// 删除用户权限
    /// </summary>
    /// <param name="id">用户权限Id</param>
    public int Delete(string id)
    {
        long key;
        // A non-numeric or overflowing id returns 0 with no database call, and only the parsed
        // long value is written into the SQL text.
        if (!long.TryParse(id, out key))
            return 0;
        return  Conn.ExecuteSql("delete app_assets_purview where id=" + key);
    }
    /// <summary>
    /// 修改用户权限
    /// </summary>
    public int Modify(string Dept, string Purview, string Id)
    {
        long key;
        if (!long.TryParse(Id, out key))
            return 0;
        string sql = "update app_assets_purview set managedept='" + Quote(Dept) + "',purview='" + Quote(Purview) + "' where id=" + key;
        return Conn.ExecuteSql(sql);
    }
    private static string Quote(string value)
    {
        // Doubles each single quote, so a'b becomes a''b inside the quoted literal; null becomes
        // an empty string, which stores '' rather than NULL.
        return value == null ? string.Empty : value.Replace("'", "''");
    }
}
