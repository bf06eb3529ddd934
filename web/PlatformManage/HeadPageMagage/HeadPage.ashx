<%@ WebHandler Language="C#" Class="HeadPage" %>
using System.Web;
using System.Xml.Linq;
using PlatformManage.HeadPageMagage;

/// <summary>
/// 首页栏目列表：信息中心与公文中心的栏目（各中心目录经其样式表转换）
/// </summary>
public class HeadPage : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/xml";
        context.Response.Write(new XElement("Root", new InfoItemObject().GetListDescribe(), new ArchivesItemObject().GetListDescribe()));
    }

    public bool IsReusable { get { return false; } }
}
