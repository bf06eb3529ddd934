using System.Linq;
using System.Web;
using System.Text;
using System.Data.OleDb;
using System.Data.Linq;

public class AssetsType
{
    public AssetsType()
    {
    }

    public string GetSubTypeId(string id)
    {
        StringBuilder str = new StringBuilder();

        long parsedId;
        if (!long.TryParse(id, out parsedId))
        {
            return string.Empty;
        }

        str.Append(id);
        GetSubTypeId1(parsedId.ToString(), ref str);
        return str.ToString();

    }

    // 下级类别先全部读出，连接关闭后再递归（Conn.conn 为共用的同一个连接）
    private void GetSubTypeId1(string id, ref StringBuilder Text)
    {
        GetData getData = new GetData();
        foreach (System.Data.DataRow drTreeView in getData.GetDataTable("select id from app_assets_type where parentid=" + id).Rows)
        {
            Text.Append("," + drTreeView["id"].ToString());
            GetSubTypeId1(drTreeView["id"].ToString(), ref Text);
        }
    }
}
