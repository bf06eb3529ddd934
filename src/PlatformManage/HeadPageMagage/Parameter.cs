/*
 * Collects the ID of a parameter node plus all of its descendants from app_assets_parameter into
 * one comma-separated string. It also builds the HTML option list for choosing a data type.
 */
using System.Linq;
using System.Web;
using System.Text;
using System.Data.OleDb;
using JALSALIA.Members;
using JALSALIA.Extensions;
using JALSALIA.EventLog;

/// <summary>
/// Parameter参数处理类
/// </summary>
public class Parameter1
{
    public Parameter1()
    {
    }

    /// <summary>
    /// 获取该节点及该节点下级所有节点ID，并以“,”分开
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetSubParameterId(string id)
    {
        StringBuilder Text = new StringBuilder();
        long parentId;
        // A non-numeric id is returned unchanged, with no query.
        if (!long.TryParse(id, out parentId))
        {
            return id;
        }
        // Children are found by parentid; the id itself comes first in the output.
        OleDbDataReader DataReader = new GetData().GetDataReader("select id from app_assets_parameter where parentid=" + parentId);
        Text.Append(id);
        if (!DataReader.HasRows)
        {
            DataReader.Close();
            DataReader.Dispose();
            return Text.ToString();
        }
        // Depth-first pre-order: each child is written and then its whole subtree. For example,
        // node 5 with children 7 and 8, where 7 has child 9, gives "5,7,9,8".
        while (DataReader.Read())
        {
            Text.Append("," + DataReader["id"].ToString());
            GetSubParameterId1(DataReader["id"].ToString(), ref Text);
        }
        DataReader.Close();
        DataReader.Dispose();
        Conn.Close();
        return Text.ToString();
    }
    //递归函数
    private void GetSubParameterId1(string id, ref StringBuilder Text)
    {
        // Each level opens its own reader while its caller's reader is still open, so the number
        // of open readers grows with the tree's depth.
        OleDbDataReader DataReader = new GetData().GetDataReader("select id from app_assets_parameter where parentid=" + id);
        if (!DataReader.HasRows)
        {
            DataReader.Close();
            DataReader.Dispose();
            return;
        }
        while (DataReader.Read())
        {
            Text.Append("," + DataReader["id"].ToString());
            GetSubParameterId1(DataReader["id"].ToString(), ref Text);
        }
        DataReader.Close();
        DataReader.Dispose();
    }

    /// <summary>
    /// 返回一个字符串，用于构造下拉列表框
    /// </summary>
    /// <returns></returns>
    public string GetDataTypeString(string DefaultValue)
    {
        string[] BigClasserArray = { "字符型", "数值型", "日期型", "枚举型" };
        // Codes are paired with labels by index, so the two arrays must keep the same length and
        // order.
        string[] BigClasserArray1 = { "0", "1", "2", "3" };
        StringBuilder Text = new StringBuilder();
        // The first option has an empty value as the "please select" placeholder.
        Text.Append("<option value=''>==请选择==</option>");
        for (int i = 0; i < BigClasserArray.Length; i++)
        {
            // The option whose code equals DefaultValue is marked selected. For example, "2"
            // selects the third real option; an unmatched value selects none.
            if (BigClasserArray1[i] == DefaultValue)
            {
                Text.Append("<option value='" + BigClasserArray1[i] + "' selected>" + BigClasserArray[i] + "</option>");
            }
            else
            {
                Text.Append("<option value='" + BigClasserArray1[i] + "'>" + BigClasserArray[i] + "</option>");
            }
        }
        return Text.ToString();
    }
}
