<%@ WebHandler Language="C#" Class="GetDeviceUseEndDate" %>
using System.Web;

/// <summary>
/// 设备使用结束日期：DeviceId、RecordId（其后第一次转移审批的日期）；带 id 时回答该字典明细的下拉选项
/// </summary>
public class GetDeviceUseEndDate : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        Device device = new Device();
        context.Response.ContentType = "text/plain";
        if (context.Request["id"] != null)
            context.Response.Write(device.GetDictItemStr(context.Request["id"], context.Request["DefaultValue"] ?? string.Empty));
        else
            context.Response.Write(device.GetDeviceUseEndDate(context.Request["DeviceId"], context.Request["RecordId"]));
    }

    public bool IsReusable { get { return false; } }
}
