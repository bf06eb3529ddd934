<%@ WebHandler Language="C#" Class="MemberManage" %>
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// 组织机构管理：按 action 调用 JALSALIA.Extensions.Member 的同名方法，参数取自同名的表单字段；须先登录
/// </summary>
public class MemberManage : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        if (context.Session["OnLineUser"] == null)
        {
            context.Response.StatusCode = 403;
            return;
        }
        string[] names = context.Request.Form.AllKeys.Where(k => k != "action").ToArray();
        MethodInfo method = typeof(JALSALIA.Extensions.Member).GetMethods().First(m => m.Name == context.Request.Form["action"]
            && m.GetParameters().Length == names.Length && m.GetParameters().All(p => names.Contains(p.Name)));
        object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(Guid) ? new Guid(context.Request.Form[p.Name])
            : Convert.ChangeType(context.Request.Form[p.Name], p.ParameterType)).ToArray();
        context.Response.Write(method.Invoke(null, args));
    }

    public bool IsReusable { get { return false; } }
}
