/*
 * Collects an asset type id together with all of its descendant ids from app_assets_type as one
 * comma-separated string, walking the parentid tree depth-first through a recursive helper.
 */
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
        // A non-numeric id yields an empty string without running any query.
        if (!long.TryParse(id, out parsedId))
        {
            return string.Empty;
        }

        GetData getData = new GetData();
        OleDbDataReader drTreeView = getData.GetDataReader("select id from app_assets_type where parentid=" + parsedId.ToString());
        try
        {

        // The caller's id string comes first. For id 5 with children 7 and 8, where 7 has child 9,
        // the result is "5,7,9,8".
        str.Append(id);
        if (drTreeView.HasRows)
        {
            while (drTreeView.Read())
            {
                str.Append("," + drTreeView["id"].ToString());
                GetSubTypeId1(drTreeView["id"].ToString(), ref str);
            }
            drTreeView.Close();
            drTreeView.Dispose();
            Conn.Close();
            return str.ToString();
        }
        else
        {
            return str.ToString();
        }
        }
        finally
        {
            drTreeView.Close();
            Conn.Close();
        }

    }

    /// <summary>
    /// Appends each child id of the given id to Text, and right after each child appends that
    /// child's own descendants.
    /// </summary>
    private void GetSubTypeId1(string id, ref StringBuilder Text)
    {
        GetData getData = new GetData();
        OleDbDataReader drTreeView = getData.GetDataReader("select id from app_assets_type where parentid=" + id);
       
        if (drTreeView.HasRows)
        {
            while (drTreeView.Read())
            {
               
                    Text.Append("," + drTreeView["id"].ToString());
              
                GetSubTypeId1(drTreeView["id"].ToString(), ref Text);
            }
            drTreeView.Close();
            drTreeView.Dispose();
            
        }
        drTreeView.Close();
    }
}
