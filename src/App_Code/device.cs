/*
 * Writes device records and their log rows (maintenance, part change, transfer, disposal and
 * depreciation) to the assets tables. Each method builds one INSERT statement as text, hands it to
 * Conn.ExecuteSql and returns that call's integer result. Every value passes through Quote and is
 * sent as a quoted string literal, so converting dates, fees and counts to column types is left to
 * the database. Device.GetDeviceUseEndDate later reads back the transfer-log rows that
 * AddNewTransfer writes, by deviceid and id.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// EVMS 设备管理类 
/// </summary>
public class device
{
    /// <summary>
    /// Doubles each single quote so the value stays inside its '...' literal; for example, a'b
    /// becomes a''b. Null stays null, and concatenating null adds nothing, so that column receives
    /// ''.
    /// </summary>
    private static string Quote(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    //添加新设备
    #region AddNew
    /// <summary>
    /// 添加新设备
    /// </summary>
    /// <param name="DeviceName">设备名称</param>
    /// <param name="Number">设备编号</param>
    /// <param name="Dept">使用科室</param>
    /// <param name="BuyDate">购置日期</param>
    /// <param name="UseName">设备使用人</param>
    /// <param name="DeviceType">设备类别</param>
    /// <param name="MendName">维修卡编号</param>
    /// <param name="MendTel">维修卡电话</param>
    /// <param name="InvoiceNumber">发票号</param>
    /// <param name="MendDate">保修到期日期</param>
    /// <param name="BuyMode">购机方式</param>
    /// <param name="OutDate">出厂日期</param>
    /// <param name="MarkeUnit">厂家名称</param>
    /// <param name="Place">生产国</param>
    /// <param name="Model">设备型号</param>
    /// <param name="Accessories">附件单位</param>
    /// <returns></returns>
    public int AddNew(string DeviceName, string Number, string Dept, string BuyDate, string UseName, string DeviceType, string MendName, string MendTel, string InvoiceNumber, string MendDate, string BuyMode, string OutDate, string MarkeUnit, string Place, string Model, string Accessories)
    {
        // The value order must match the column list exactly. The Number argument fills the
        // DeviceNumber column.
        string sql = "insert into app_assets_device(DeviceName,DeviceNumber,Dept,BuyDate,UseName,DeviceType,MendName,MendTel,InvoiceNumber,MendDate,BuyMode,OutDate,MarkeUnit,Place,Model,Accessories) values('" + Quote(DeviceName) + "','" + Quote(Number) + "','" + Quote(Dept) + "','" + Quote(BuyDate) + "','" + Quote(UseName) + "','" + Quote(DeviceType) + "','" + Quote(MendName) + "','" + Quote(MendTel) + "','" + Quote(InvoiceNumber) + "','" + Quote(MendDate) + "','" + Quote(BuyMode) + "','" + Quote(OutDate) + "','" + Quote(MarkeUnit) + "','" + Quote(Place) + "','" + Quote(Model) + "','" + Quote(Accessories) + "')";
        return Conn.ExecuteSql(sql);
    }
    #endregion

    #region 操作日志

    #region 添加维修日志
    //添加新的维护、维修
    public int AddNewMend(string Deviceid, string ApplyDate, string Description, string MendDate, string MendFee, string PlanFee, string PlanFlag, string MendFlag, string MendCompleted, string Remark)
    {
        // An empty or null fee is replaced with "0" so the fee columns get '0' rather than ''. The
        // other empty fields are stored as ''.
        if (string.IsNullOrEmpty(MendFee))
        {
            MendFee = "0";
        }
        if (string.IsNullOrEmpty(PlanFee))
        {
            PlanFee = "0";
        }
        string sql = "insert into app_assets_mendlog(deviceid,applydate,description,menddate,mendfee,planfee,planflag,mendflag,mendcompleted,remark) values('" + Quote(Deviceid) + "','" + Quote(ApplyDate) + "','" + Quote(Description) + "','" + Quote(MendDate) + "','" + Quote(MendFee) + "','" + Quote(PlanFee) + "','" + Quote(PlanFlag) + "','" + Quote(MendFlag) + "','" + Quote(MendCompleted) + "','" + Quote(Remark) + "')";
        return Conn.ExecuteSql(sql);
    }
    #endregion

    #region 添加配件更换日志添加配件更换日志

    public int AddNewChange(string DeviceId, string ChangeDate, string ChangeMode, string PartName, string PartCount, string PartUnit, string PartFee, string Remark)
    {
        // Only the fee gets a "0" default. PartFee is written to the ChangeFee column, and
        // PartCount goes in as quoted text like the rest.
        if (string.IsNullOrEmpty(PartFee))
        {
            PartFee = "0";
        }
        string sql = "insert into app_assets_changelog(deviceid,changedate,changemode,partname,partcount,partunit,ChangeFee,remark) values('" + Quote(DeviceId) + "','" + Quote(ChangeDate) + "','" + Quote(ChangeMode) + "','" + Quote(PartName) + "','" + Quote(PartCount) + "','" + Quote(PartUnit) + "','" + Quote(PartFee) + "','" + Quote(Remark) + "')";
        return Conn.ExecuteSql(sql);
    }
    #endregion

    #region 添加转移日志

    public int AddNewTransfer(string DeviceId, string UseDetp, string UseName, string Date, string Remark)
    {
        // Date fills transferdate and UseDetp fills usedept. GetDeviceUseEndDate returns this
        // transferdate as the end of a use period.
        string sql = "insert into app_assets_transferlog(deviceid,usedept,usename,transferdate,remark) values('" + Quote(DeviceId) + "','" + Quote(UseDetp) + "','" + Quote(UseName) + "','" + Quote(Date) + "','" + Quote(Remark) + "')";
        return Conn.ExecuteSql(sql);
    }
    #endregion

    #region 添加报废日志

    public int AddNewDisposal(string Device_ID, string Disposal_Residuals, string Disposal_Datetime, string Disposal_Reason, string Disposal_Member, string Disposal_Way, string Remark)
    {
        // Every value is inserted as quoted text. Unlike AddNewMend and AddNewChange, no empty
        // value gets a default here.
        string sql = "insert into app_assets_Disposal(Device_ID,Disposal_Residuals,Disposal_Datetime,Disposal_Reason,Disposal_Member,Disposal_Way,Remark) values('" + Quote(Device_ID) + "','" + Quote(Disposal_Residuals) + "','" + Quote(Disposal_Datetime) + "','" + Quote(Disposal_Reason) + "','" + Quote(Disposal_Member) + "','" + Quote(Disposal_Way) + "','" + Quote(Remark) + "')";
        return Conn.ExecuteSql(sql);
    }
    #endregion

    #region 添加计提折旧记录

    public int AddNewDeduct(string Device_ID, string Deduct_Money, string Deduct_Datetime, string Deduct_Reason, string Deduct_Member, string Remark)
    {
        // Deduct_Money gets no "0" default, so an empty amount is sent as ''.
        string sql = "insert into App_Assets_Deduct(Device_ID, Deduct_Money, Deduct_Datetime, Deduct_Reason, Deduct_Member, Remark) values('" + Quote(Device_ID) + "','" + Quote(Deduct_Money) + "','" + Quote(Deduct_Datetime) + "','" + Quote(Deduct_Reason) + "','" + Quote(Deduct_Member) + "','" + Quote(Remark) + "')";
        return Conn.ExecuteSql(sql);
    }

    #endregion

    #endregion
}
