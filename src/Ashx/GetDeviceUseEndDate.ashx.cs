/*
 * Data helpers for device pages. One builds the HTML option list for a dropdown from table t10.
 * The other finds when a device's use period ended by reading the next transfer-log row after a
 * given one. Both build SQL text with single quotes doubled and use GetData for database access.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

/// <summary>
/// 根据设备Id获取设备转移审批日期
/// </summary>
public class Device
{
    public Device()
    {
    }

    #region   获取字典明细 下拉菜单
    public string GetDictItemStr(string id, string DefaultValue)
    {
        System.Text.StringBuilder Result = new System.Text.StringBuilder();
        Result.Append("<option value=''>==请选择==</option>");
        // Selects rows where the last 36 characters of f2 equal the text of f1 from the row whose
        // f3 is id, ordered by f7. Each selected row becomes an option with value f5 and label f3,
        // after a leading blank option.
        OleDbDataReader MyReader = new GetData().GetDataReader("select * from t10 where right(f2,36)=(select convert(varchar(max),f1) from t10 where f3='" + (id == null ? null : id.Replace("'", "''")) + "') order by f7", true);
        while (MyReader.Read())
        {
            // The match is trimmed and case-insensitive. DefaultValue must not be null, or Trim
            // throws.
            if (MyReader["f5"].ToString().Trim().ToUpper() == DefaultValue.Trim().ToUpper())
            {
                Result.Append("<option value='" + MyReader["f5"].ToString() + "' selected>" + MyReader["f3"].ToString() + "</option>");
            }
            else
            {
                Result.Append("<option value='" + MyReader["f5"].ToString() + "'>" + MyReader["f3"].ToString() + "</option>");
            }
        }
        MyReader.Close();
        MyReader.Dispose();
        Conn.CloseJalsalia();
        return Result.ToString();
    }
    #endregion

    //获取设备使用结束日期
    public string GetDeviceUseEndDate(string DeviceId, string RecordId)
    {
        string result = string.Empty;
        GetData GetData = new GetData();
        // Takes the transferdate of the first row for this device whose id sorts after RecordId,
        // which is the transfer that followed the given record. If no row matches, result stays
        // empty before FormatDate.
        object obj = GetData.GetOneData("app_assets_transferlog", "top 1 transferdate", "deviceid='" + (DeviceId == null ? null : DeviceId.Replace("'", "''")) + "' and id>'" + (RecordId == null ? null : RecordId.Replace("'", "''")) + "' order by id");
        if (obj != null)
        {
            result = obj.ToString();
        }
        return new PublicFunction().FormatDate(result);
    }
}
