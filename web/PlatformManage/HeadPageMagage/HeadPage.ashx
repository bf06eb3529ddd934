<%@ WebHandler Language="C#" Class="HeadPage" %>
using System.Web;
using PlatformManage.HeadPageMagage;

/// <summary>
/// 首页栏目列表：各栏目（消息中心、信息中心、公文中心）可选的项
/// </summary>
public class HeadPage : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/xml";
        context.Response.Write(HeadPageLib.GetListElement());
    }

    public bool IsReusable { get { return false; } }
}
